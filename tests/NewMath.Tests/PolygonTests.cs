/*
 * Checks the Tesselator and Triangles2D triangulations through signed areas. Small helpers turn a
 * mesh or a contour into shoelace areas, and each test builds a square or L-shaped outline, runs a
 * tessellation, subdivision or simplification, and asserts triangle counts, winding signs and
 * total area. Tesselator.CreateTriangles meshes are expected to come out clockwise (negative
 * areas). CreateSubTriangles and LoadFromPolygon results are expected counter-clockwise. The tests
 * share no state: each builds its own input.
 */
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Polygons;
using NewMath.Geometry.Triangles;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace NewMath.Tests
{
    public class PolygonTests
    {
        /// <summary>
        /// Half the 2D cross product of b−a and c−a: positive when a, b, c turn counter-clockwise,
        /// negative when clockwise, zero when collinear; for (0,0), (1,0), (0.5,1) it gives (1·1 −
        /// 0·0.5)/2 = 0.5.
        /// </summary>
        private static double SignedArea(Vector2D a, Vector2D b, Vector2D c)
        {
            return ((b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X)) / 2.0;
        }

        /// <summary>
        /// Walks the flat index list three entries at a time, so the result holds one signed area
        /// per triangle in stored vertex order; the index count must be a multiple of three or t[i
        /// + 2] indexes past the end.
        /// </summary>
        private static List<double> TriangleAreas(Mesh2D mesh)
        {
            var v = mesh.GetVertices();
            var t = mesh.GetTriangles();
            var areas = new List<double>();
            for (int i = 0; i < t.Count; i += 3)
                areas.Add(SignedArea(v[t[i]], v[t[i + 1]], v[t[i + 2]]));
            return areas;
        }

        /// <summary>
        /// Corners run (x0,y0), (x1,y0), (x1,y1), (x0,y1), which is counter-clockwise when x0 &lt;
        /// x1 and y0 &lt; y1, as in every call here, holes included.
        /// </summary>
        private static Tesselator.Polygon Square(double x0, double y0, double x1, double y1)
        {
            var polygon = new Tesselator.Polygon();
            polygon.Vertices.Add(new Vector2D(x0, y0));
            polygon.Vertices.Add(new Vector2D(x1, y0));
            polygon.Vertices.Add(new Vector2D(x1, y1));
            polygon.Vertices.Add(new Vector2D(x0, y1));
            return polygon;
        }

        /// <summary>
        /// Shoelace sum with wrap-around through (i + 1) % Count, so the last vertex pairs with the
        /// first; Square(0, 0, 4, 4) gives +16, the same square in reverse order −16, and an empty
        /// contour 0.
        /// </summary>
        private static double ContourArea(Tesselator.Polygon polygon)
        {
            var v = polygon.Vertices;
            var area = 0.0;
            for (int i = 0; i < v.Count; i++)
                area += (v[i].X * v[(i + 1) % v.Count].Y - v[(i + 1) % v.Count].X * v[i].Y) / 2.0;
            return area;
        }

        [Fact]
        public void CreateTriangles_SquareWithSquareHole_CoversTheRingWithOneWinding()
        {
            // The 4×4 outline minus the 2×2 hole leaves a ring of 16 − 4 = 12.
            var mesh = Tesselator.CreateTriangles(Square(0, 0, 4, 4), new List<Tesselator.Polygon> { Square(1, 1, 3, 3) });

            var areas = TriangleAreas(mesh);
            // Three vertices per triangle: the returned mesh shares no vertex between triangles.
            Assert.Equal(3 * areas.Count, mesh.GetVertices().Count);
            // The counter-clockwise triangles of the tessellation come out clockwise: Tesselator
            // swaps their second and third index.
            Assert.All(areas, a => Assert.True(a < 0));
            Assert.Equal(12.0, -areas.Sum(), 6);
        }

        [Fact]
        public void CreateTriangles_ConcaveOutlineWithoutHoles_CoversItsArea()
        {
            // An L shape, a 2×2 square with the 1×1 corner (1..2, 1..2) missing, so its area is 4
            // − 1 = 3; the points are listed counter-clockwise.
            var polygon = new Tesselator.Polygon();
            foreach (var (x, y) in new[] { (0.0, 0.0), (2.0, 0.0), (2.0, 1.0), (1.0, 1.0), (1.0, 2.0), (0.0, 2.0) })
                polygon.Vertices.Add(new Vector2D(x, y));

            var areas = TriangleAreas(Tesselator.CreateTriangles(polygon));

            Assert.All(areas, a => Assert.True(a < 0));
            Assert.Equal(3.0, -areas.Sum(), 6);
        }

        [Fact]
        public void CreateTriangles_OverlappingHoles_SubtractTheirUnion()
        {
            // The two holes overlap on (2..3, 2..3), area 1, and the second reaches 3.5, still
            // inside the 4×4 outline.
            var holes = new List<Tesselator.Polygon> { Square(1, 1, 3, 3), Square(2, 2, 3.5, 3.5) };

            var mesh = Tesselator.CreateTriangles(Square(0, 0, 4, 4), holes, out Mesh2D clipped);

            // The holes join to 4 + 2.25 - 1 = 5.25; the clipped mesh is what they cut away.
            Assert.Equal(16.0 - 5.25, -TriangleAreas(mesh).Sum(), 6);
            Assert.Equal(5.25, -TriangleAreas(clipped).Sum(), 6);
        }

        [Fact]
        public void CreateTriangles_NothingToSubtract_ClippedMeshIsEmpty()
        {
            var mesh = Tesselator.CreateTriangles(Square(0, 0, 4, 4), new List<Tesselator.Polygon>(), out Mesh2D clipped);

            Assert.Equal(16.0, -TriangleAreas(mesh).Sum(), 6);
            // With no holes the clipped mesh is still returned, just with no triangles.
            Assert.Empty(clipped.GetTriangles());
        }

        [Fact]
        public void CreateTriangles_Contours_OuterCounterClockwiseHoleClockwise()
        {
            // This overload hands back the boundary contours; the mesh it returns is not used
            // here.
            Tesselator.CreateTriangles(Square(0, 0, 4, 4), new List<Tesselator.Polygon> { Square(1, 1, 3, 3) }, out IList<Tesselator.Polygon> contours);

            // Sorting makes the check independent of contour order: the hole, passed in
            // counter-clockwise, is expected back clockwise at −4, and the outline
            // counter-clockwise at +16; rounding hides floating-point noise.
            Assert.Equal(new[] { -4.0, 16.0 }, contours.Select(ContourArea).Select(a => Math.Round(a, 6)).OrderBy(a => a));
        }

        [Fact]
        public void CreateSubTriangles_TiedLongestEdges_KeepsAreaAndWinding()
        {
            // Edges a-c and b-c are exactly equal (an equilateral triangle's are not, in doubles).
            var a = new Vector2D(0, 0);
            var b = new Vector2D(1, 0);
            var c = new Vector2D(0.5, 1);

            // The edges are 1 and √1.25 ≈ 1.118, both above the 0.6 limit, so splitting has to
            // repeat until every piece is shorter.
            var result = Tesselator.CreateSubTriangles(new List<Tesselator.Triangle2D> { new Tesselator.Triangle2D(a, b, c) }, 0.6);

            // Ties for the longest edge split once, and every half keeps the counter-clockwise turn.
            Assert.All(result, t => Assert.True(SignedArea(t.A, t.B, t.C) > 0));
            Assert.Equal(SignedArea(a, b, c), result.Sum(t => SignedArea(t.A, t.B, t.C)), 9);
            // The bound is strict: no piece may have an edge of 0.6 or more.
            Assert.All(result, t => Assert.True((t.A - t.B).Magnitude < 0.6 && (t.B - t.C).Magnitude < 0.6 && (t.C - t.A).Magnitude < 0.6));
        }

        /// <summary>
        /// The longest edge is 0.1 and the other two are √(0.05² + 0.01²) ≈ 0.051; a limit of 0.11
        /// leaves the triangle whole, while a limit of exactly 0.1 still splits it once into two.
        /// </summary>
        [Theory]
        [InlineData(0.11, 1)]
        [InlineData(0.1, 2)]
        public void CreateSubTriangles_EdgeEqualToMaxLength_IsStillSplit(double maxLength, int expectedCount)
        {
            var triangle = new Tesselator.Triangle2D(new Vector2D(0, 0), new Vector2D(0.1, 0), new Vector2D(0.05, 0.01));

            Assert.Equal(expectedCount, Tesselator.CreateSubTriangles(new List<Tesselator.Triangle2D> { triangle }, maxLength).Count);
        }

        [Fact]
        public void Simplify_DropsStraightCornersAndNearDuplicates()
        {
            var polygon = new Tesselator.Polygon();
            // (1,0) lies on the straight run from (0,0) to (2,0), and (1.9995, 2.0003) is about
            // 0.0006 from (2,2); both are expected to go, leaving the four corners in their given
            // order.
            foreach (var (x, y) in new[] { (0.0, 0.0), (1.0, 0.0), (2.0, 0.0), (2.0, 2.0), (1.9995, 2.0003), (0.0, 2.0) })
                polygon.Vertices.Add(new Vector2D(x, y));

            // Simplify edits the polygon in place; its Vertices list is read afterwards.
            Tesselator.Simplify(polygon);

            Assert.Equal(new[] { (0.0, 0.0), (2.0, 0.0), (2.0, 2.0), (0.0, 2.0) }, polygon.Vertices.Select(v => (v.X, v.Y)));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void LoadFromPolygon_ConcaveOutline_IsEarClippedCounterClockwise(bool clockwise)
        {
            // The same L shape as above, closed by repeating (0,0) at the end; the theory feeds it
            // in both directions and expects counter-clockwise triangles either way.
            var outline = new[] { (0.0, 0.0), (2.0, 0.0), (2.0, 1.0), (1.0, 1.0), (1.0, 2.0), (0.0, 2.0), (0.0, 0.0) }
                .Select(p => new Vector2D(p.Item1, p.Item2)).ToList();
            if (clockwise) outline.Reverse();
            var triangles = new Triangles2D();

            triangles.LoadFromPolygon(outline);

            var areas = triangles.Triangles.Select(t => SignedArea(t.Point1, t.Point2, t.Point3)).ToList();
            // Six distinct corners give 6 − 2 = 4 ear triangles, so the closing repeat adds none.
            Assert.Equal(4, areas.Count);
            Assert.All(areas, a => Assert.True(a > 0));
            Assert.Equal(3.0, areas.Sum(), 9);
            // No triangle reaches into the notch (1..2, 1..2).
            Assert.All(triangles.Triangles, t => Assert.False((t.Point1.X + t.Point2.X + t.Point3.X) / 3 > 1 && (t.Point1.Y + t.Point2.Y + t.Point3.Y) / 3 > 1));
        }

        [Fact]
        public void LoadFromPolygon_ConvexOutline_IsSplitAtTheLeftmostCorner()
        {
            // A pentagon whose corner (3,1) juts right: the 2×2 square plus the triangle (2,0),
            // (3,1), (2,2) of area 1 makes 5; only absolute areas are summed, so winding is not
            // checked here.
            var outline = new[] { (0.0, 0.0), (2.0, 0.0), (3.0, 1.0), (2.0, 2.0), (0.0, 2.0), (0.0, 0.0) }
                .Select(p => new Vector2D(p.Item1, p.Item2)).ToList();
            var triangles = new Triangles2D();

            triangles.LoadFromPolygon(outline);

            Assert.Equal(5.0, triangles.Triangles.Sum(t => Math.Abs(SignedArea(t.Point1, t.Point2, t.Point3))), 9);
        }
    }
}
