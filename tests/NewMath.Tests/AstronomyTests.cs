/*
 * Tests for the astronomy helpers: the sun's position, conversions between WGS84, ECEF and ENU
 * coordinates, sidereal time and the ecliptic-to-equatorial transform. Angles go in and come out
 * in radians; Helper.ToRad and ToDeg convert them so the expected values can be written in
 * degrees, each compared to the stated number of decimals.
 */
using System;
using NewMath.Algebra;
using NewMath.Astronomy;
using Xunit;

namespace NewMath.Tests
{
    public class AstronomyTests
    {
        [Fact]
        public void SunPositionAtGreenwichOnMidsummerNoon()
        {
            var greenwich = new Wgs84Coordinates { Latitude = Helper.ToRad(51.4769), Longitude = 0 };

            // At noon UTC near the June solstice the sun is close to the meridian: azimuth comes
            // out near 180°, and altitude is about 90 − 51.48 + 23.44 ≈ 61.96°.
            var position = new Sun().SunPosition(new DateTime(2024, 6, 21, 12, 0, 0, DateTimeKind.Utc), greenwich);

            Assert.Equal(61.96, position.Altitude.ToDeg(), 2);
            Assert.Equal(179.07, position.Azimuth.ToDeg(), 2);
        }

        [Fact]
        public void SunAzimuthInTheEveningStaysWithinOneTurn()
        {
            var place = new Wgs84Coordinates { Latitude = Helper.ToRad(51.5), Longitude = 0 };

            // At 18:00 UTC the sun stands west of north-west; the expected 284.74° checks the
            // result lies in 0..360 rather than as its negative equivalent −75.26°.
            var position = new Sun().SunPosition(new DateTime(2024, 6, 21, 18, 0, 0, DateTimeKind.Utc), place);

            Assert.Equal(284.74, position.Azimuth.ToDeg(), 2);
        }

        [Fact]
        public void Wgs84AndEcEfRoundTrip()
        {
            var place = new Wgs84Coordinates { Latitude = Helper.ToRad(48.1), Longitude = Helper.ToRad(11.6), Height = 520 };

            // Geodetic to ECEF and back must reproduce latitude and longitude to nine decimals and
            // height to five.
            var back = new Wgs84Coordinates(place.ToEcEf());

            Assert.Equal(place.Latitude, back.Latitude, 9);
            Assert.Equal(place.Longitude, back.Longitude, 9);
            Assert.Equal(place.Height, back.Height, 5);
        }

        [Fact]
        public void EnuAndEcEfRoundTrip()
        {
            var origin = new Wgs84Coordinates { Latitude = Helper.ToRad(-33.9), Longitude = Helper.ToRad(151.2), Height = 10 };
            var enu = new Vector3D(120.5, -30.25, 4);

            // The origin has a negative latitude and a longitude past 90°, and a local offset
            // taken into ECEF and back must come out unchanged to six decimals.
            var back = origin.EcEfToEnu(origin.EnuToEcEf(enu));

            Assert.Equal(enu.X, back.X, 6);
            Assert.Equal(enu.Y, back.Y, 6);
            Assert.Equal(enu.Z, back.Z, 6);
        }

        [Fact]
        public void SiderealTimeAtJ2000()
        {
            // 2000-01-01 12:00 UT: GMST 18.697374558 h; 15° east adds one hour.
            var gmst = new GreenwichMeanSiderealTime(2451545.0);

            Assert.Equal(18.697374558, gmst.ToLocalMeanSiderealTime(0).TotalHours, 6);
            Assert.Equal(19.697374558, gmst.ToLocalMeanSiderealTime(Helper.ToRad(15)).TotalHours, 6);
        }

        [Fact]
        public void SiderealTimeStaysWithinOneDay()
        {
            // 0.3 day after J2000 GMST advances about 24.0657 × 0.3 ≈ 7.22 h to 25.917, which is
            // 1.917 h once wrapped; 75° west subtracts 5 h, giving −3.083, which wraps to 20.917.
            Assert.Equal(20.917, new GreenwichMeanSiderealTime(2451545.3).ToLocalMeanSiderealTime(Helper.ToRad(-75)).TotalHours, 3);
            // This date lies 3653.5 days before J2000, so GMST ≈ 18.697 − 24.0657 × 3653.5 h,
            // which reduced modulo 24 is about 6.63 h.
            Assert.Equal(6.63, new GreenwichMeanSiderealTime(2447891.5).ToLocalMeanSiderealTime(0).TotalHours, 2);
        }

        [Fact]
        public void EclipticToEquatorialAtTheSolstice()
        {
            var ecliptic = new EclipticalCoordinates { Longitude = Helper.ToRad(90), Latitude = 0 };

            // Ecliptic longitude 90° is the June solstice point, so right ascension is 90° and
            // declination equals the obliquity at J2000, about 23.4393°; the 270° case checks
            // right ascension is reported as 270 and not as −90.
            var equatorial = ecliptic.ToEquatorialCoordinates(2451545.0);

            Assert.Equal(90, equatorial.RightAscension.ToDeg(), 6);
            Assert.Equal(23.439292, equatorial.Declination.ToDeg(), 5);
            Assert.Equal(270, new EclipticalCoordinates { Longitude = Helper.ToRad(270), Latitude = 0 }.ToEquatorialCoordinates(2451545.0).RightAscension.ToDeg(), 6);
        }
    }
}
