using NewMath.Algebra;
using System.Collections.Generic;
using System.Linq;

namespace NewMath.Geometry.Polygons
{
    /// <summary>
    /// Cuts a simple outline, convex or concave, into triangles by clipping ears: corners whose
    /// triangle holds no other point of the outline.
    /// </summary>
    public class PolygonEarClipping
    {
        private readonly List<Vector2D> _points;
        private readonly Polygon.PolygonDirection _direction;
        private readonly List<Vector2D[]> _triangles = new List<Vector2D[]>();

        /// <summary>
        /// The outline may run either way; a last point repeating the first is dropped. The
        /// direction is the turning sense of the triangles handed out.
        /// </summary>
        public PolygonEarClipping(List<Vector2D> points, Polygon.PolygonDirection direction)
        {
            _points = new List<Vector2D>(points);
            if (_points.Count > 1 && _points[0].X == _points.Last().X && _points[0].Y == _points.Last().Y)
                _points.RemoveAt(_points.Count - 1);
            _direction = direction;
        }

        /// <summary>
        /// (b - a) x (c - b): positive where a, b, c turn counter-clockwise.
        /// </summary>
        private static double Cross(Vector2D a, Vector2D b, Vector2D c)
        {
            return (b.X - a.X) * (c.Y - b.Y) - (b.Y - a.Y) * (c.X - b.X);
        }

        private static bool SamePosition(Vector2D a, Vector2D b)
        {
            return a.X == b.X && a.Y == b.Y;
        }

        /// <summary>
        /// Clips the ears one by one until the outline is used up. Straight corners are dropped
        /// without a triangle; when no corner qualifies as an ear, the first convex one is cut.
        /// </summary>
        public void CutEar()
        {
            _triangles.Clear();
            var ring = new List<Vector2D>(_points);
            // The clipping walks the outline counter-clockwise, so a clockwise one is turned.
            var doubleArea = 0.0;
            for (int i = 0; i < ring.Count; i++)
            {
                var next = ring[(i + 1) % ring.Count];
                doubleArea += ring[i].X * next.Y - next.X * ring[i].Y;
            }
            if (doubleArea < 0.0) ring.Reverse();

            while (ring.Count >= 3)
            {
                var ear = -1;
                var firstConvex = -1;
                for (int i = 0; i < ring.Count && ear < 0; i++)
                {
                    var a = ring[(i + ring.Count - 1) % ring.Count];
                    var b = ring[i];
                    var c = ring[(i + 1) % ring.Count];
                    var cross = Cross(a, b, c);
                    if (cross.Equals(0.0)) ear = i;
                    else if (cross > 0.0)
                    {
                        if (firstConvex < 0) firstConvex = i;
                        // An ear's triangle holds no other point, inside or on its edges.
                        if (!ring.Any(p => !SamePosition(p, a) && !SamePosition(p, b) && !SamePosition(p, c)
                                && Cross(a, b, p) >= 0.0 && Cross(b, c, p) >= 0.0 && Cross(c, a, p) >= 0.0))
                            ear = i;
                    }
                }
                if (ear < 0) ear = firstConvex < 0 ? 0 : firstConvex;

                var earA = ring[(ear + ring.Count - 1) % ring.Count];
                var earB = ring[ear];
                var earC = ring[(ear + 1) % ring.Count];
                if (Cross(earA, earB, earC) > 0.0)
                {
                    _triangles.Add(_direction == Polygon.PolygonDirection.CountClockwise
                        ? new[] { earA, earB, earC }
                        : new[] { earA, earC, earB });
                }
                ring.RemoveAt(ear);
            }
        }

        /// <summary>
        /// The triangles of the last CutEar, each as three points (0, x, y).
        /// </summary>
        public IEnumerable<List<Vector3D>> Triangles()
        {
            foreach (var triangle in _triangles)
                yield return triangle.Select(p => new Vector3D(0.0, p.X, p.Y)).ToList();
        }
    }
}
