using System;
using System.Collections.Generic;
using System.Globalization;
using NewMath.Algebra;

namespace NewMath
{
    /// <summary>
    /// Number parsing and angle helpers. Text is read with the invariant culture.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Null, empty or blank text gives NaN, so an unfilled value is told apart from 0. Text that
        /// is no number throws FormatException.
        /// </summary>
        public static double ToDouble(this string s)
        {
            if (string.IsNullOrWhiteSpace(s))
                return double.NaN;

            return double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public static float ToFloat(string s)
        {
            return (float)ToDouble(s);
        }

        /// <summary>
        /// Null, empty or blank text gives 0; otherwise the number is cut towards zero, "3.7" gives 3.
        /// </summary>
        public static int ToInt(this string s)
        {
            if (string.IsNullOrWhiteSpace(s))
                return 0;

            return (int)Math.Truncate(ToDouble(s));
        }

        public static double ToRad(double deg)
        {
            return deg * Math.PI / 180;
        }

        public static double ToDeg(this double rad)
        {
            return rad * 180 / Math.PI;
        }

        public static bool IsNumeric(string s)
        {
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
        }

        /// <summary>
        /// Math.Atan2, but 0 when both values are 0 or either is NaN.
        /// </summary>
        public static double SafeAtan2(double y, double x)
        {
            if (double.IsNaN(y) || double.IsNaN(x) || (y == 0 && x == 0))
                return 0;

            return Math.Atan2(y, x);
        }

        /// <summary>
        /// Centre of gravity: the mean of the points, Zero when there are none.
        /// </summary>
        public static Vector3D GetCoG(IEnumerable<Vector3D> points)
        {
            var sum = Vector3D.Zero;
            var count = 0;
            foreach (var point in points)
            {
                sum += point;
                count++;
            }

            return count == 0 ? Vector3D.Zero : sum / count;
        }
    }
}
