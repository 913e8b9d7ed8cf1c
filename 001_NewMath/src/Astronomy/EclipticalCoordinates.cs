/*
 * Converts ecliptic longitude and latitude, in radians, to right ascension and declination by
 * rotating through the obliquity of the ecliptic computed for the given Julian date.
 */
using System;

namespace NewMath.Astronomy
{
    public struct EclipticalCoordinates
    {
        public double Longitude;
        public double Latitude;

        public EquatorialCoordinates ToEquatorialCoordinates(double tdt)
        {
            var t = (tdt - 2451545.0) / 36525.0; // centuries after 2000 AD
            var epsilon = Helper.ToRad(23 + 26 / 60.0 + 21.45 / 3600.0 + t * (-46.815 + t * (-0.0006 + t * 0.00181)) / 3600.0);

            var sinEps = Math.Sin(epsilon);
            var cosEps = Math.Cos(epsilon);

            var sinL = Math.Sin(Longitude);
            var cosL = Math.Cos(Longitude);

            var sinB = Math.Sin(Latitude);
            var cosB = Math.Cos(Latitude);
            var tanB = Math.Tan(Latitude);

            // Atan2 can return values down to -π, so a full turn is added before the modulo to
            // keep right ascension in [0, 2π).
            return new EquatorialCoordinates
            {
                RightAscension = (Math.Atan2(sinL * cosEps - tanB * sinEps, cosL) + Helper.ToRad(360)) % Helper.ToRad(360),
                Declination = Math.Asin(sinB * cosEps + cosB * sinEps * sinL)
            };
        }
    }
}
