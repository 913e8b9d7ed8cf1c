/*
 * Computes Greenwich mean sidereal time for a Julian date as a TimeSpan in [0, 24) hours, then
 * shifts it by longitude into local time or an angle.
 */
using System;

namespace NewMath.Astronomy
{
    public class GreenwichMeanSiderealTime
    {
        private readonly TimeSpan _value;

        // https://de.wikipedia.org/wiki/Sternzeit
        public GreenwichMeanSiderealTime(double julianDate)
        {
            // Julian days begin at noon, so subtracting .5 makes ut the hours since midnight and t
            // the centuries from 2451545.0 to that midnight; for 2451545.0 itself ut is 12 and the
            // result is about 18.697 hours.
            var ut = (julianDate - .5) % 1 * 24.0;
            var t = (Math.Floor(julianDate - .5) + .5 - 2451545.0) / 36525.0;

            _value = TimeSpan.FromHours(((6.697374558 + t * (2400.051336 + t * 0.000025862) + ut * 1.002737909) % 24.0 + 24.0) % 24.0);
        }

        public TimeSpan ToLocalMeanSiderealTime(double longitude)
        {
            // longitude is in radians, east positive, at 15° per hour.
            return TimeSpan.FromHours(((_value.TotalHours + Helper.ToDeg(longitude) / 15.0) % 24 + 24) % 24);
        }

        public double ToLocalMeanSiderealAngle(double longitude)
        {
            // At 15 degrees per hour, the hours in [0, 24) become an angle in [0, 2π) radians.
            return ToLocalMeanSiderealTime(longitude).TotalHours * Helper.ToRad(15);
        }
    }
}
