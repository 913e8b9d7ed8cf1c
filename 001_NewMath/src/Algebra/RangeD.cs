/*
 * Holds a closed interval of doubles whose bounds count as inside, so ranges that only touch still
 * overlap; the two-value constructor orders the ends, so RangeD(5, 2) gives Low 2, High 5, Size 3.
 */
using System;
using System.Linq;

namespace NewMath.Algebra
{
    public class RangeD
    {
        public double Low;
        public double High;

        /// <summary>
        /// Two ranges overlap when any endpoint of one lies inside the other; checking both
        /// directions also catches one range containing the other.
        /// </summary>
        public bool Overlaps(RangeD range2) =>
          this.Includes(range2.Low) || this.Includes(range2.High) || (range2.Includes(this.Low) || range2.Includes(this.High));

        public bool Includes(RangeD range2) => this.Includes(range2.Low) && this.Includes(range2.High);

        public bool Includes(double value) => this.Low <= value && this.High >= value;

        public RangeD(double low, double high)
        {
            this.Low = Math.Min(low, high);
            this.High = Math.Max(low, high);
        }

        public RangeD()
        {
        }

        public double Size => this.High - this.Low;
    }
}
