// Replaces the LibTessDotNet tessellation library that the tesselator uses under
// NewMath.Geometry.Polygons.LibTessDotNet. Only the members the tesselator calls are here: the
// contours are joined by the NonZero rule and either triangulated or returned as boundary
// contours, in the XY plane. The union and, where it succeeds, the triangulation are handed on
// to the Clipper2 package; otherwise a small ear clipper with hole bridging does the work.
using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;

namespace NewMath.Geometry.Polygons.LibTessDotNet
{
    public struct Vec3
    {
        public double X, Y, Z;

        public Vec3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public struct ContourVertex
    {
        public Vec3 Position;

        public ContourVertex(Vec3 position)
        {
            Position = position;
        }
    }

    public enum WindingRule { NonZero }

    public enum ElementType { Polygons, BoundaryContours }

    public class Tess
    {
        /// <summary>
        /// Positions are rounded to 0.0001 (scaled by 10000 to integers), the grid the
        /// tesselator already rounds to; the integer arithmetic keeps the tests exact.
        /// </summary>
        private const double _scale = 10000.0;

        private readonly Paths64 _contours = new Paths64();

        /// <summary>
        /// Leaves out triangles with zero area.
        /// </summary>
        public bool NoEmptyPolygons { get; set; }

        public ContourVertex[] Vertices { get; private set; }

        /// <summary>
        /// Polygons: three vertex indices per triangle, each triangle counter-clockwise in XY.
        /// BoundaryContours: a (start, count) pair into Vertices per contour; outer contours run
        /// counter-clockwise, holes clockwise.
        /// </summary>
        public int[] Elements { get; private set; }

        public int ElementCount { get; private set; }

        public void AddContour(ContourVertex[] vertices)
        {
            var path = new Path64(vertices.Length);
            foreach (var vertex in vertices)
                path.Add(new Point64(Math.Round(vertex.Position.X * _scale), Math.Round(vertex.Position.Y * _scale)));
            _contours.Add(path);
        }

        /// <summary>
        /// Each triangle gets vertices of its own. Only triangles (polySize 3) are made.
        /// </summary>
        public void Tessellate(WindingRule windingRule, ElementType elementType, int polySize = 3)
        {
            if (elementType == ElementType.Polygons && polySize != 3) throw new NotSupportedException("Only triangles are supported.");

            var clipper = new Clipper64();
            clipper.AddSubject(_contours);
            var tree = new PolyTree64();
            clipper.Execute(ClipType.Union, FillRule.NonZero, tree);
            var polygons = new List<Paths64>();
            CollectPolygons(tree, polygons);

            var vertices = new List<ContourVertex>();
            var elements = new List<int>();
            if (elementType == ElementType.BoundaryContours)
            {
                foreach (var contour in polygons.SelectMany(p => p))
                {
                    elements.Add(vertices.Count);
                    elements.Add(contour.Count);
                    vertices.AddRange(contour.Select(ToContourVertex));
                }
                ElementCount = elements.Count / 2;
            }
            else
            {
                foreach (var triangle in Triangulate(polygons))
                {
                    if (NoEmptyPolygons && Clipper.Area(triangle) == 0.0) continue;
                    for (int i = 0; i < 3; i++)
                        elements.Add(vertices.Count + i);
                    vertices.AddRange(triangle.Select(ToContourVertex));
                }
                ElementCount = elements.Count / 3;
            }
            Vertices = vertices.ToArray();
            Elements = elements.ToArray();
        }

        private static ContourVertex ToContourVertex(Point64 point)
        {
            return new ContourVertex(new Vec3(point.X / _scale, point.Y / _scale, 0.0));
        }

        /// <summary>
        /// Gathers each outer contour with its holes; islands inside a hole become outer contours
        /// of their own.
        /// </summary>
        private static void CollectPolygons(PolyPath64 node, List<Paths64> polygons)
        {
            foreach (PolyPath64 outer in node)
            {
                var polygon = new Paths64 { outer.Polygon };
                foreach (PolyPath64 hole in outer)
                {
                    polygon.Add(hole.Polygon);
                    CollectPolygons(hole, polygons);
                }
                polygons.Add(polygon);
            }
        }

        /// <summary>
        /// Clipper2's triangulation is taken when it succeeds with counter-clockwise triangles
        /// covering the area of the union; otherwise each polygon is ear clipped.
        /// </summary>
        private static IEnumerable<Path64> Triangulate(List<Paths64> polygons)
        {
            var union = new Paths64(polygons.SelectMany(p => p));
            if (Clipper.Triangulate(union, out var triangles, false) == TriangulateResult.success
                && triangles.All(t => t.Count == 3 && Clipper.Area(t) >= 0.0)
                && Math.Abs(Clipper.Area(triangles) - Clipper.Area(union)) <= 1e-9 * Clipper.Area(union))
                return triangles;

            return polygons.SelectMany(EarClip);
        }

        /// <summary>
        /// (b - a) x (c - b): positive where a, b, c turn counter-clockwise.
        /// </summary>
        private static long Cross(Point64 a, Point64 b, Point64 c)
        {
            return (b.X - a.X) * (c.Y - b.Y) - (b.Y - a.Y) * (c.X - b.X);
        }

        /// <summary>
        /// True when p lies inside the counter-clockwise triangle a, b, c or on its edges.
        /// </summary>
        private static bool InTriangle(Point64 p, Point64 a, Point64 b, Point64 c)
        {
            return Cross(a, b, p) >= 0 && Cross(b, c, p) >= 0 && Cross(c, a, p) >= 0;
        }

        /// <summary>
        /// The outer contour (counter-clockwise) comes first, its holes (clockwise) follow.
        /// </summary>
        private static List<Path64> EarClip(Paths64 polygon)
        {
            var ring = new List<Point64>(polygon[0]);
            // The hole reaching furthest right is joined first, so the ray of each later hole
            // meets only the ring.
            foreach (var hole in polygon.Skip(1).OrderByDescending(h => h.Max(p => p.X)))
                Bridge(ring, hole);

            var triangles = new List<Path64>();
            while (ring.Count >= 3)
            {
                var ear = FindEar(ring);
                var a = ring[(ear + ring.Count - 1) % ring.Count];
                var b = ring[ear];
                var c = ring[(ear + 1) % ring.Count];
                // A straight or doubled-back corner is dropped without a triangle.
                if (Cross(a, b, c) > 0)
                    triangles.Add(new Path64 { a, b, c });
                ring.RemoveAt(ear);
            }
            return triangles;
        }

        /// <summary>
        /// Returns the first convex corner whose triangle holds no other ring point (points at its
        /// own corners' positions, such as bridge copies, do not count), or a straight corner.
        /// When none qualifies, the first convex corner is cut all the same.
        /// </summary>
        private static int FindEar(List<Point64> ring)
        {
            var fallback = 0;
            for (int i = 0; i < ring.Count; i++)
            {
                var a = ring[(i + ring.Count - 1) % ring.Count];
                var b = ring[i];
                var c = ring[(i + 1) % ring.Count];
                var cross = Cross(a, b, c);
                if (cross == 0) return i;
                if (cross < 0) continue;
                if (!ring.Any(p => p != a && p != b && p != c && InTriangle(p, a, b, c))) return i;
                if (fallback == 0) fallback = i;
            }
            return fallback;
        }

        /// <summary>
        /// Joins a hole to the ring by a two-way cut from the hole's rightmost point m to a ring
        /// point visible from it: the nearer end of the first ring edge met by the ray from m to
        /// the right, or, when reflex ring corners lie in the triangle of m, the crossing and that
        /// end, the corner closest in angle to the ray.
        /// </summary>
        private static void Bridge(List<Point64> ring, Path64 hole)
        {
            var m = 0;
            for (int i = 1; i < hole.Count; i++)
                if (hole[i].X > hole[m].X) m = i;
            var mPoint = hole[m];

            var edge = -1;
            var crossingX = double.MaxValue;
            for (int i = 0; i < ring.Count; i++)
            {
                var a = ring[i];
                var b = ring[(i + 1) % ring.Count];
                if (a.Y == b.Y || Math.Min(a.Y, b.Y) > mPoint.Y || Math.Max(a.Y, b.Y) < mPoint.Y) continue;
                var x = a.X + (double)(mPoint.Y - a.Y) * (b.X - a.X) / (b.Y - a.Y);
                if (x >= mPoint.X && x < crossingX)
                {
                    crossingX = x;
                    edge = i;
                }
            }
            if (edge < 0) return;

            var next = (edge + 1) % ring.Count;
            var p = ring[edge].X > ring[next].X ? edge : next;
            // A crossing at a ring point is that point.
            if (ring[edge].Y == mPoint.Y && ring[edge].X == crossingX) p = edge;
            else if (ring[next].Y == mPoint.Y && ring[next].X == crossingX) p = next;
            else
            {
                var crossing = new Point64(crossingX, mPoint.Y);
                // The triangle m, crossing, ring[p] counter-clockwise, whichever side p is on.
                var t1 = ring[p].Y < mPoint.Y ? ring[p] : crossing;
                var t2 = ring[p].Y < mPoint.Y ? crossing : ring[p];
                var bestAngle = double.MaxValue;
                for (int i = 0; i < ring.Count; i++)
                {
                    var r = ring[i];
                    if (i == p || Cross(ring[(i + ring.Count - 1) % ring.Count], r, ring[(i + 1) % ring.Count]) >= 0
                        || !InTriangle(r, mPoint, t1, t2)) continue;
                    var angle = Math.Atan2(Math.Abs(r.Y - mPoint.Y), r.X - mPoint.X);
                    if (angle < bestAngle)
                    {
                        bestAngle = angle;
                        p = i;
                    }
                }
            }

            var joined = new List<Point64>();
            for (int i = 0; i <= hole.Count; i++)
                joined.Add(hole[(m + i) % hole.Count]);
            joined.Add(ring[p]);
            ring.InsertRange(p + 1, joined);
        }
    }
}
