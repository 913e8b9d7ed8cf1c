/*
 * Defines two small triangle types: Triangle, a value type holding three integers, and Triangle2D,
 * a class holding three 2D corner points, each set together with a boolean flag.
 */
using NewMath.Algebra;
using System.Collections.Generic;

namespace NewMath.Geometry.Triangles
{
    public struct Triangle
    {
        public int A, B, C;

        public Triangle(int a, int b, int c)
        {
            A = a;
            B = b;
            C = c;
        }
    }

    public class Triangle2D
    {
        public Vector2D Point1;
        public bool Edge1;
        public Vector2D Point2;
        public bool Edge2;
        public Vector2D Point3;
        public bool Edge3;
        /// <summary>
        /// Builds a new list on every read, so adding or removing items does not change Point1 to
        /// Point3.
        /// </summary>
        public List<Vector2D> Points { get { return new List<Vector2D>() { Point1, Point2, Point3 }; } }

        public Triangle2D(double x1, double y1, bool e1, double x2, double y2, bool e2, double x3, double y3, bool e3)
        {
            Point1 = new Vector2D(x1, y1);
            Edge1 = e1;
            Point2 = new Vector2D(x2, y2);
            Edge2 = e2;
            Point3 = new Vector2D(x3, y3);
            Edge3 = e3;
        }

        public Triangle2D()
        {
        }
    }
}
