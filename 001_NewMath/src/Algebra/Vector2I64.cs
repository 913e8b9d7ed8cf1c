/*
 * A mutable pair of 64-bit integer coordinates that starts at (0, 0) by default.
 */
namespace NewMath.Algebra
{
    public class Vector2I64
    {
        public long X { get; set; }

        public long Y { get; set; }

        public Vector2I64(long x, long y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Copies both values, so later changes to either object leave the other unchanged.
        /// </summary>
        public Vector2I64(Vector2I64 pt)
        {
            X = pt.X;
            Y = pt.Y;
        }

        public Vector2I64()
        {
            X = 0L;
            Y = 0L;
        }
    }
}
