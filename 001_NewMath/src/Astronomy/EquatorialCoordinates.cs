/*
 * Converts right ascension and declination to azimuth and altitude for an observer at the given
 * latitude, all in radians, through the hour angle h between local sidereal angle and right
 * ascension.
 */
using System;

namespace NewMath.Astronomy
{
    public struct EquatorialCoordinates
    {
        public double RightAscension;
        public double Declination;

        public HorizontalCoordinates ToHorizontalCoordinates(double latitude, double localMeanSiderealTime)
        {
            var cosDec = Math.Cos(Declination);
            var sinDec = Math.Sin(Declination);
            var h = localMeanSiderealTime - RightAscension;

            var cosH = Math.Cos(h);
            var sinH = Math.Sin(h);

            var cosLat = Math.Cos(latitude);
            var sinLat = Math.Sin(latitude);

            // Azimuth gets a full turn added before the modulo so it lands in [0, 2π).
            return new HorizontalCoordinates
            {
                Azimuth = (Math.Atan2(-cosDec * sinH, sinDec * cosLat - cosDec * cosH * sinLat) + Helper.ToRad(360)) % Helper.ToRad(360),
                Altitude = Math.Asin(sinDec * sinLat + cosDec * cosH * cosLat)
            };
        }
    }
}
