/*
 * Circle in the plane, held as a Position vector and a Radius.
 */
namespace NewMath.Algebra
{
    public class Circle2D
    {
        public Vector2D Position { get; set; }

        public double Radius { get; set; }
    }
}
