/*
 * Estimates the sun's azimuth and altitude for a time and a WGS84 location with a simple
 * mean-orbit model. The ecliptic longitude comes from the mean and true anomaly, and is turned
 * into equatorial and then horizontal coordinates through sidereal time.
 */
using System;

namespace NewMath.Astronomy
{
    public class Sun
    {
        public HorizontalCoordinates SunPosition(DateTime dateTime, Wgs84Coordinates wgs84Coordinates)
        {
            // An OLE Automation date counts days from a base whose Julian date is 2415018.5.
            // epochDate adds 65 seconds expressed in days and drives the orbit, while sidereal
            // time uses julianDate.
            var julianDate = dateTime.ToOADate() + 2415018.5;
            var epochDate = julianDate + 65.0 / 3600 / 24;
            // Days since JD 2447891.5, the epoch that e0 and perigeeLongitude refer to.
            var days = epochDate - 2447891.5;

            const double e0 = 279.403303;
            var meanLongitude = Helper.ToRad(e0);

            const double perigeeLongitude = 282.768422;
            var meanAnomaly = days / 365.242191 * Helper.ToRad(360) + meanLongitude - Helper.ToRad(perigeeLongitude);

            var trueAnomaly = meanAnomaly + 0.033426 * Math.Sin(meanAnomaly);

            // The sun is placed on the ecliptic, so latitude is 0 and only longitude is computed.
            var eclCoords = new EclipticalCoordinates
            {
                Longitude = (trueAnomaly + Helper.ToRad(perigeeLongitude)) % Helper.ToRad(360),
                Latitude = 0
            };

            var gmt = new GreenwichMeanSiderealTime(julianDate);
            // wgs84Coordinates.Longitude and Latitude are read as radians by the conversions
            // below.
            var lmt = gmt.ToLocalMeanSiderealAngle(wgs84Coordinates.Longitude);
            var eqCoords = eclCoords.ToEquatorialCoordinates(epochDate);

            return eqCoords.ToHorizontalCoordinates(wgs84Coordinates.Latitude, lmt);
        }
    }
}
