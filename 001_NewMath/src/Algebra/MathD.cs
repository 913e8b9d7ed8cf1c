/*
 * Static double helpers: an epsilon constant, Min and Max over any number of arguments, rounding
 * to int, and clamping to [0, 1].
 */
using System;
using System.Linq;

namespace NewMath.Algebra
{

    public struct MathD
    {
        public const double Epsilon = 0.000001;

        /// <summary>
        /// 求一组值中的最小值
        /// </summary>
        public static double Min(params double[] values)
        {
            // LINQ Min throws InvalidOperationException when given no arguments, and Max does the
            // same.
            return values.Min();
        }

        /// <summary>
        /// 求一组值中的最大值
        /// </summary>
        public static double Max(params double[] values)
        {
            return values.Max();
        }

        /// <summary>
        /// 舍入到最近的整数
        /// </summary>
        public static int RoundToInt(double f)
        {
            // Math.Round sends halves to even: 2.5 gives 2 and 3.5 gives 4.
            return (int)Math.Round(f);
        }

        /// <summary>
        /// double clamp到0到1，保证取值处在[0, 1]区间内
        /// </summary>
        public static double Clamp01(double value)
        {
            if (value < 0d)
            {
                return 0.0f;
            }

            // NaN fails both comparisons and is returned unchanged.
            return (value > 1d) ? 1f : value;
        }
    }
}
