/*
 * Tests for the shape definitions. Each test builds a shape from explicit values or from the cells
 * of a Body, then checks what it produces: mesh triangle counts and bounds, exact colliders that
 * tell inside from outside (with an offset that widens the shape), circles, edges, corner points,
 * handles, 2D paths, cloning, in-place transforms and CommandString text. Rotations are given as
 * Vector3D angles in radians; CommandString writes them in degrees. Two MemberData sources feed
 * theories: ExactColliders supplies a shape with one inside and one outside point, and Shapes
 * supplies one instance per shape kind so that every true Supports flag is checked against its
 * member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.TwoD;
using Xunit;

namespace NewMath.Tests
{
    public class ShapeDefinitionTests
    {
        private static readonly Vector3D Zero = Vector3D.Zero;

        /// <summary>
        /// Compares each component to the given number of decimal places instead of the vectors as
        /// a whole, so rounding in trigonometric meshes does not fail a test.
        /// </summary>
        private static void AssertNear(Vector3D expected, Vector3D actual, int precision = 6)
        {
            Assert.Equal(expected.X, actual.X, precision);
            Assert.Equal(expected.Y, actual.Y, precision);
            Assert.Equal(expected.Z, actual.Z, precision);
        }

        private static void AssertBounds(Vector3D min, Vector3D max, BoundsD bounds, int precision = 6)
        {
            AssertNear(min, bounds.Min, precision);
            AssertNear(max, bounds.Max, precision);
        }

        /// <summary>
        /// Triangles holds three vertex indices per triangle, so its count over three is the
        /// triangle count.
        /// </summary>
        private static int Triangles(PseudoMesh mesh) => mesh.Triangles.Count / 3;

        [Fact]
        public void CylinderMeshHasFourTrianglesPerEdgeAndItsBounds()
        {
            // Diameter 2 and length 10 along X from the translation (1,2,3), so X runs 1..11 and Y
            // and Z stay within 1 of the axis.
            var cylinder = new CylinderShapeDefinition(1, 2, 10, Zero, new Vector3D(1, 2, 3));

            var mesh = cylinder.GetMesh(16);

            Assert.Equal(cylinder.TriangleCount(16), Triangles(mesh));
            // 16 segments at four triangles each.
            Assert.Equal(64, Triangles(mesh));
            AssertBounds(new Vector3D(1, 1, 2), new Vector3D(11, 3, 4), mesh.GetBounds(false));
        }

        [Fact]
        public void ConeMeshNarrowsToTheSecondDiameter()
        {
            // Diameter 4 at X 0 narrowing to 2 at X 6; the bounds come from the wider end, Y and Z
            // within ±2.
            var cone = new ConeShapeDefinition(1, 4, 2, 6, Zero, Zero);

            var mesh = cone.GetMesh(8);

            // 8 segments at four triangles each.
            Assert.Equal(32, Triangles(mesh));
            AssertBounds(new Vector3D(0, -2, -2), new Vector3D(6, 2, 2), mesh.GetBounds(false));
            // The far ring lies at X = 6 within radius 1.
            Assert.All(mesh.GetVertices().Where(v => v.X > 5.9), v => Assert.True(new Vector3D(0, v.Y, v.Z).Magnitude <= 1 + 1e-9));
        }

        [Fact]
        public void BoxMeshHasTwelveTrianglesAndSpansLength1AlongX()
        {
            // Length1 2 runs along X from the origin; 6 spans Y and 4 spans Z, each centred, so
            // the centre is (1,0,0).
            var box = new BoxShapeDefinition(1, 2, 4, 6, Zero, Zero);

            var mesh = box.GetMesh(1);

            Assert.Equal(12, Triangles(mesh));
            AssertBounds(new Vector3D(0, -3, -2), new Vector3D(2, 3, 2), mesh.GetBounds(false));
            AssertNear(new Vector3D(1, 0, 0), box.GetCenter());
        }

        [Fact]
        public void TorusMeshSweepsAQuarterBendTowardY()
        {
            // A quarter turn of bend radius 5 with a tube of diameter 1: the path starts at the
            // origin heading +X and ends at (5,5,0) heading +Y, so X reaches 5 + 0.5 and Y stops
            // at 5.
            var torus = new TorusShapeDefinition(1, Math.PI / 2, 1, 1, 5, Zero, Zero);

            var mesh = torus.GetMesh(16);

            // 6 rings of 16 segments, two triangles each, and one fan triangle per segment at
            // each end.
            Assert.Equal(2 * 16 * 6 + 2 * 16, Triangles(mesh));
            AssertBounds(new Vector3D(0, -0.5, -0.5), new Vector3D(5.5, 5, 0.5), mesh.GetBounds(false));
            // GetBounds at the same segment count is expected to match the bounds of the mesh
            // itself.
            AssertBounds(new Vector3D(0, -0.5, -0.5), new Vector3D(5.5, 5, 0.5), torus.GetBounds(16, false));
        }

        [Fact]
        public void SphereMeshIsCentredOnItsTranslation()
        {
            // Diameter 2 centred at (5,0,0) gives X 4..6 and Y, Z within ±1.
            var sphere = new SphereShapeDefinition(1, 2, Zero, new Vector3D(5, 0, 0));

            var mesh = sphere.GetMesh(4);

            Assert.Equal(sphere.TriangleCount(4), Triangles(mesh));
            AssertBounds(new Vector3D(4, -1, -1), new Vector3D(6, 1, 1), mesh.GetBounds(false));
        }

        [Fact]
        public void PlyMeshKeepsTheReadTriangles()
        {
            // Four vertex lines and two face lines, each face given as a count of 3 followed by
            // three vertex indices.
            var ply = new PlyShapeDefinition(1, PlyShapeDefinition.PlacePly(string.Join("\n",
                "ply", "element vertex 4", "element face 2", "end_header",
                "0 0 0", "1 0 0", "1 2 0", "0 2 3", "3 0 1 2", "3 0 2 3")));

            var mesh = ply.GetMesh(1);

            Assert.Equal(2, Triangles(mesh));
            AssertBounds(new Vector3D(0, 0, 0), new Vector3D(1, 2, 3), ply.GetBounds(1, false));
            // (0.5,1,1) lies within the vertex bounds; the outside point sits at Z 4, above the
            // highest vertex at Z 3.
            Assert.True(ply.GetCollider().Contains(new Vector3D(0.5, 1, 1), 0));
            Assert.False(ply.GetCollider().Contains(new Vector3D(0.5, 1, 4), 0));
        }

        /// <summary>
        /// Each row gives a shape, a point expected inside and a point expected outside; most
        /// outside points still lie within the shape's bounding box, so the answer depends on the
        /// true surface, e.g. the cone's (5,1.1,0) against its radius of 1 at X 5.
        /// </summary>
        public static IEnumerable<object[]> ExactColliders()
        {
            var turned = new Vector3D(0, 0, Math.PI / 2);
            var at = new Vector3D(10, 0, 0);
            // A point 45° along a bend of radius 5 that starts at the origin heading +X.
            var bend = new Vector3D(5 * Math.Sin(Math.PI / 4), 5 - 5 * Math.Cos(Math.PI / 4), 0);
            // Turned a quarter about Z, the box's length 2 runs along +Y from (10,0,0), so Y 1 is
            // inside and Y −1 is behind its start.
            yield return new object[] { new BoxShapeDefinition(1, 2, 4, 6, turned, at), new Vector3D(10, 1, 1.5), new Vector3D(10, -1, 1.5) };
            // The turned cylinder's axis runs along +Y from (10,0,0) with radius 1, so X 10.9 is
            // inside and X 11.1 outside, both at Y 9 within its length of 10.
            yield return new object[] { new CylinderShapeDefinition(1, 2, 10, turned, at), new Vector3D(10.9, 9, 0), new Vector3D(11.1, 9, 0) };
            // Diameter 4 at the start tapering to 0 at X 10 leaves radius 1 halfway, at X 5.
            yield return new object[] { new ConeShapeDefinition(1, 4, 0, 10, Zero, Zero), new Vector3D(5, 0.9, 0), new Vector3D(5, 1.1, 0) };
            // Radius 1 around (10,0,0): the inside point is √0.75 ≈ 0.87 away, the outside point
            // √1.5 ≈ 1.22.
            yield return new object[] { new SphereShapeDefinition(1, 2, Zero, at), new Vector3D(10.5, 0.5, 0.5), new Vector3D(11, 0.5, 0.5) };
            // The inside point is 0.4 above the bend, within the tube radius 0.5; (−5,5,0) is on
            // the full circle of the bend but beyond the quarter sweep.
            yield return new object[] { new TorusShapeDefinition(1, Math.PI / 2, 1, 1, 5, Zero, Zero), bend + new Vector3D(0, 0, 0.4), new Vector3D(-5, 5, 0) };
            // A half-turn bend of radius 5 about (0,5,0): (5.9,5,0) is 0.9 outward from its
            // midpoint (5,5,0), within the radial half-width 1, while (0,5,0) is the bend's
            // centre.
            yield return new object[] { new RectangularTorusShapeDefinition(1, Math.PI, 2, 1, 5, Zero, Zero), new Vector3D(5.9, 5, 0), new Vector3D(0, 5, 0) };
            // The arc has no thickness: the point on the bend counts as inside, 0.01 above it does
            // not.
            yield return new object[] { new ArcShapeDefinition(1, Math.PI / 2, 5, Zero, Zero), bend, bend + new Vector3D(0, 0, 0.01) };
            // A full-turn segment from −90° to 90°: along −X, 1.9 lies within radius 2 and 2.1
            // beyond it.
            yield return new object[] { new SphericalSegmentShapeDefinition(1, -Math.PI / 2, Math.PI / 2, 2 * Math.PI, 4, 2, Zero, Zero), new Vector3D(-1.9, 0, 0), new Vector3D(-2.1, 0, 0) };
            // Z plays no part: (2,−0.5,7) is inside although it sits at Z 7, while Y 1.5 is
            // outside the box's width.
            yield return new object[] { new Box2DShapeDefinition(1, 4, 2, 0, new Vector2D(0, 0)), new Vector3D(2, -0.5, 7), new Vector3D(2, 1.5, 0) };
        }

        [Theory]
        [MemberData(nameof(ExactColliders))]
        public void ExactColliderTellsInsideFromOutside(ShapeDefinition shape, Vector3D inside, Vector3D outside)
        {
            var collider = shape.GetCollider();

            Assert.True(collider.Contains(inside, 0));
            Assert.False(collider.Contains(outside, 0));
        }

        [Fact]
        public void ColliderOffsetWidensTheShape()
        {
            // Radius 1 along X from the origin; the second Contains argument widens the shape by
            // that amount, both sideways (1.05 ≤ 1.1) and past the start cap (−0.05 ≥ −0.1).
            var collider = new CylinderShapeDefinition(1, 2, 10, Zero, Zero).GetCollider();

            Assert.False(collider.Contains(new Vector3D(5, 1.05, 0), 0));
            Assert.True(collider.Contains(new Vector3D(5, 1.05, 0), 0.1));
            Assert.True(collider.Contains(new Vector3D(-0.05, 0, 0), 0.1));
        }

        [Fact]
        public void BendCollidersTakeTheWholeSweepAndTheOffset()
        {
            var torus = new TorusShapeDefinition(1, 2 * Math.PI, 1, 1, 5, Zero, Zero).GetCollider();
            var rectangularTorus = new RectangularTorusShapeDefinition(1, 2 * Math.PI, 2, 1, 5, Zero, Zero).GetCollider();
            var arc = new ArcShapeDefinition(1, 2 * Math.PI, 5, Zero, Zero).GetCollider();
            var flatTorus = new TorusShapeDefinition(1, Math.PI / 2, 1, 0.5, 5, Zero, Zero).GetCollider();
            // Three quarters round a full-turn bend of radius 5 that starts at the origin heading +X.
            var threeQuarters = new Vector3D(-5, 5, 0);

            Assert.True(torus.Contains(threeQuarters, 0));
            Assert.True(rectangularTorus.Contains(threeQuarters, 0));
            Assert.True(arc.Contains(threeQuarters, 0));
            // The offset widens the tube too: Z 0.55 at the start is within 0.5 + 0.1.
            Assert.True(torus.Contains(new Vector3D(0, 0, 0.55), 0.1));
            // At the start the radial direction is Y, so 1.05 is within the half-width 1 plus the
            // offset 0.1.
            Assert.True(rectangularTorus.Contains(new Vector3D(0, 1.05, 0), 0.1));
            Assert.True(arc.Contains(new Vector3D(0, 0, 0.05), 0.1));
            // A tube of aspect ratio 0.5 reaches Z 0.25 only.
            Assert.False(flatTorus.Contains(new Vector3D(0, 0, 0.4), 0));
        }

        [Fact]
        public void DefinitionsWhoseColliderThrowsOfferNone()
        {
            var body = new Geometry.Solids.Body { TransformationMatrix = Matrix4D.Identity };
            // Every definition here is built from the same bare Body, which sets only an identity
            // transformation matrix.
            var shapes = new ShapeDefinition[]
            {
                new LineShapeDefinition(body), new CircleShapeDefinition(body), new CableConnectorShapeDefinition(body),
                new CableTrayConnectorShapeDefinition(body), new CentreOfGravityShapeDefinition(body),
                new ConduitConnectorShapeDefinition(body), new ControlPointShapeDefinition(body), new DatumPointShapeDefinition(body),
                new ElbowPipingConnectorShapeDefinition(body), new FoundationConnectorShapeDefinition(body),
                new HangerConnectorShapeDefinition(body), new HvacConnectorShapeDefinition(body), new LinearHandleShapeDefinition(body),
                new AngularHandleShapeDefinition(body), new OperatorShapeDefinition(body), new PipingConnectorShapeDefinition(body),
                new SmartPipingConnectorShapeDefinition(body), new PointShapeDefinition(body), new SmartControlPointShapeDefinition(body),
            };

            // A definition offers a collider only where its Contains answers.
            Assert.All(shapes, s => Assert.False(s.SupportsCollider && Record.Exception(() => s.GetCollider().Contains(Zero, 0)) != null, s.GetType().Name));
        }

        [Fact]
        public void CylinderCirclesEdgesAndCornerPoints()
        {
            // Diameter 4 and length 10 along X from (1,0,0): the end circles sit at X 1 and X 11
            // with radius 2.
            var cylinder = new CylinderShapeDefinition(1, 4, 10, Zero, new Vector3D(1, 0, 0));

            var circles = cylinder.GetCircles().ToList();
            var edges = cylinder.GetEdges().ToList();
            var corners = cylinder.GetCornerPoints().ToList();

            Assert.Equal(2, circles.Count);
            AssertNear(new Vector3D(1, 0, 0), circles[0].Translation);
            AssertNear(new Vector3D(11, 0, 0), circles[1].Translation);
            Assert.All(circles, c => Assert.Equal(2, c.Radius));
            Assert.Equal(5, edges.Count);
            Assert.Equal(DetectionEdgeType.CenterLine, edges[0].Type);
            AssertNear(new Vector3D(11, 0, 0), edges[0].Vertices[1]);
            // Eight corner points, from (1,−2,0) on the start ring to (11,0,2) on the far ring.
            Assert.Equal(8, corners.Count);
            AssertNear(new Vector3D(1, -2, 0), corners[0]);
            AssertNear(new Vector3D(11, 0, 2), corners[7]);
        }

        [Fact]
        public void BoxHasNoCirclesButTwelveEdgesAndEightCorners()
        {
            var box = new BoxShapeDefinition(1, 2, 4, 6, Zero, Zero);

            var edges = box.GetEdges().ToList();
            var corners = box.GetCornerPoints().ToList();

            Assert.False(box.SupportsCircles);
            // ToList forces enumeration, so the throw is seen even if GetCircles returns a lazy
            // sequence.
            Assert.Throws<NotSupportedException>(() => box.GetCircles().ToList());
            Assert.Equal(12, edges.Count);
            Assert.All(edges, e => Assert.Equal(2, e.Vertices.Count));
            Assert.Equal(8, corners.Count);
            AssertNear(new Vector3D(0, -3, -2), corners[0]);
            AssertNear(new Vector3D(2, 3, 2), corners[7]);
            Assert.Equal(12, box.GetMidPoints().Count());
        }

        [Fact]
        public void Box2DPathIsClosedAndPolygonObject2DPathIsTransformed()
        {
            var box = new Box2DShapeDefinition(1, 4, 2, Math.PI / 2, new Vector2D(10, 0));
            // The polygon's points are shifted by the translation's X and Y, (5,5); its Z of 9 has
            // no effect on the 2D path.
            var polygon = new PolygonObject2DShapeDefinition(1, new List<Vector2D> { new Vector2D(1, 0), new Vector2D(0, 1) }, 0, new Vector3D(5, 5, 9));

            var boxPath = box.GetPath(1).ToList();
            var polygonPath = polygon.GetPath(1).ToList();

            // Four corners plus the first point repeated at the end to close the path.
            Assert.Equal(5, boxPath.Count);
            Assert.Equal(boxPath[0], boxPath[4]);
            // Local (4, 1) turned a quarter about Z is (-1, 4).
            Assert.Equal(9, boxPath[3].X, 9);
            Assert.Equal(4, boxPath[3].Y, 9);
            Assert.Equal(new[] { new Vector2D(6, 5), new Vector2D(5, 6) }, polygonPath);
        }

        [Fact]
        public void Box2DLength1HandleStartsWhereTheBoxStarts()
        {
            var box = new Box2DShapeDefinition(1, 4, 2, Math.PI / 2, new Vector2D(10, 0));

            var handle = box.GetLinearHandles().First();

            // The box spans local x 0..4, so the handle of length 4 starts at the translation.
            AssertNear(new Vector3D(10, 0, 0), handle.Translation);
        }

        [Fact]
        public void HandlesMadeFromValuesHaveVisibleMarkers()
        {
            var linear = new Box2DShapeDefinition(1, 4, 2, 0, new Vector2D(0, 0)).GetLinearHandles().First().GetMesh(12).GetBounds(false);
            var angular = new AngularHandleShapeDefinition(1, 0, Math.PI, Math.PI / 2, "", Zero, Zero).GetMesh(12).GetBounds(false);

            // At scale 1 the markers are 0.1 wide.
            Assert.Equal(0.1, linear.Size.Y, 6);
            Assert.Equal(0.1, angular.Size.X, 6);
        }

        [Fact]
        public void Arc2DAndLinearHandle2DPaths()
        {
            // Radius 2 about (1,1) through a quarter turn.
            var arc = new Arc2DShapeDefinition(1, Math.PI / 2, 2, 0, new Vector2D(1, 1));
            // The maximum is unbounded and the current value is 3.
            var handle = new LinearHandle2DShapeDefinition(1, 0, double.PositiveInfinity, 3, "", 0, new Vector2D(0, 0));

            var arcPath = arc.GetPath(8).ToList();
            var handlePath = handle.GetPath(8).ToList();

            // Eight segments give nine points, from angle 0 at (3,1) to 90° at (1,3).
            Assert.Equal(9, arcPath.Count);
            Assert.All(arcPath, p => Assert.Equal(2, (p - new Vector2D(1, 1)).Magnitude, 9));
            Assert.Equal(3, arcPath[0].X, 9);
            Assert.Equal(1, arcPath[8].X, 9);
            Assert.Equal(3, arcPath[8].Y, 9);
            // An unbounded maximum is drawn at 100.
            Assert.Equal(100, handlePath.Max(p => p.X), 9);
            Assert.Equal(handlePath[0], handlePath[^1]);
        }

        [Fact]
        public void AngularHandle2DPathStaysWithinItsAngle()
        {
            // Range 0 to π with the current value π/2 as the third argument.
            var handle = new AngularHandle2DShapeDefinition(1, 0, Math.PI, Math.PI / 2, "", 0, new Vector2D(0, 0));

            var path = handle.GetPath(16).ToList();

            // Despite 16 segments being asked for, the path holds 7 points of radius 1, ending at
            // the value π/2.
            Assert.Equal(7, path.Count);
            Assert.All(path, p => Assert.Equal(1, p.Magnitude, 9));
            // Each point advances by (π/2) / 6, so the last one is 90° round.
            Assert.Equal(0, path[6].X, 9);
            Assert.All(path, p => Assert.True(p.X >= -1e-9 && p.Y >= -1e-9));
        }

        [Fact]
        public void CloneMovesTheCopyOnly()
        {
            var box = new BoxShapeDefinition(1, 2, 4, 6, Zero, Zero);

            // Clone turns the copy a quarter about Z and places it at (1,2,3): the local centre
            // (1,0,0) turns to (0,1,0) and lands at (1,3,3), while the original keeps its zero
            // translation.
            var clone = (BoxShapeDefinition)box.Clone(new Vector3D(0, 0, Math.PI / 2), new Vector3D(1, 2, 3));

            AssertNear(Zero, box.Translation);
            AssertNear(new Vector3D(1, 2, 3), clone.Translation);
            AssertNear(new Vector3D(1, 3, 3), clone.GetCenter());
            Assert.Equal(box.Length1, clone.Length1);
        }

        [Fact]
        public void TransformTurnsTheRotationAndTheTranslation()
        {
            var cylinder = new CylinderShapeDefinition(1, 2, 10, new Vector3D(0, 0, Math.PI / 2), new Vector3D(1, 0, 0));

            cylinder.Transform(new Vector3D(0, 0, Math.PI / 2), new Vector3D(0, 5, 0));

            // (1, 0, 0) turned a quarter about Z is (0, 1, 0).
            AssertNear(new Vector3D(0, 6, 0), cylinder.Translation);
            // The cylinder's axis was already turned to +Y; one more quarter turn points it along
            // −X, so the far circle is 10 back from (0,6,0), at (−10,6,0).
            AssertNear(new Vector3D(-10, 6, 0), cylinder.GetCircles().Last().Translation);
        }

        [Fact]
        public void PlyTransformBakesThePoseIntoTheVertices()
        {
            // Only end_header precedes the data, with no element counts; the three vertex lines
            // and the one face line are read anyway.
            var ply = new PlyShapeDefinition(1, PlyShapeDefinition.PlacePly(string.Join("\n",
                "end_header", "1 0 0", "0 1 0", "0 0 1", "3 0 1 2")));

            ply.Transform(new Vector3D(0, 0, Math.PI / 2), new Vector3D(10, 0, 0));

            // The first vertex (1,0,0) turns to (0,1,0) and moves by (10,0,0).
            AssertNear(new Vector3D(10, 1, 0), ply.TriangleMesh.GetVertices()[0]);
            Assert.Equal(3, ply.TriangleMesh.Triangles.Count);
        }

        [Fact]
        public void PlyKeepsNormalsUvsAndColoursThroughTransformAndCommandString()
        {
            // Each vertex line holds twelve values, read as position, normal, UV and RGBA, as the
            // assertions on normals, UVs and green values below bear out.
            var ply = new PlyShapeDefinition(1, PlyShapeDefinition.PlacePly(string.Join("\n",
                "end_header", "1 0 0 -1 0 0 0 0 255 0 0 255", "0 1 0 -1 0 0 1 0 0 255 0 255", "0 0 1 -1 0 0 0 1 0 0 255 255", "3 0 1 2")));

            ply.Transform(new Vector3D(0, 0, Math.PI / 2), Zero);
            // Transform first, then write and read back: the normal (−1,0,0) turned a quarter
            // about Z becomes (0,−1,0) and must survive the round trip.
            var read = (PlyShapeDefinition)Geometry.PrimitivesReader.ReadDefinitions(ply.CommandString()).Single();

            Assert.Equal(1, ply.TriangleCount(1));
            AssertNear(new Vector3D(0, -1, 0), ply.TriangleMesh.GetNormals()[0]);
            Assert.Equal(3, read.TriangleMesh.GetVertices().Count);
            AssertNear(new Vector3D(0, -1, 0), read.TriangleMesh.GetNormals()[2]);
            Assert.Equal(new[] { 0, 255, 0 }, read.TriangleMesh.GetColors().Select(c => (int)c.g));
            Assert.Equal(new Vector2D(1, 0), read.TriangleMesh.GetUvs()[1]);
        }

        [Fact]
        public void LineMeshGivesEverySegmentItsOwnVertices()
        {
            var line = new LineShapeDefinition(1, new List<Vector3D> { new Vector3D(0, 0, 0), new Vector3D(10, 0, 0), new Vector3D(10, 10, 0) }, Zero, Zero);

            var mesh = line.GetMesh(1);

            // 14 vertices and 6 side triangles per segment; the second segment's triangles use
            // its own vertices 14 to 27.
            Assert.Equal(28, mesh.GetVertices().Count);
            Assert.Equal(12, Triangles(mesh));
            Assert.All(mesh.Triangles.Skip(18), i => Assert.InRange(i, 14, 27));
            Assert.All(mesh.Triangles.Take(18), i => Assert.InRange(i, 0, 13));
        }

        [Fact]
        public void PolygonObjectMeshIsTheBandInBothWindings()
        {
            var v1 = new List<Vector3D> { new Vector3D(0, 0, 0), new Vector3D(1, 0, 0), new Vector3D(1, 1, 0), new Vector3D(0, 1, 0) };
            var v2 = v1.Select(v => v + new Vector3D(0, 0, 2)).ToList();
            var polygon = new PolygonObjectShapeDefinition(1, v1, v2);

            var mesh = polygon.GetMesh(1);

            Assert.Equal(polygon.TriangleCount(1), Triangles(mesh));
            AssertBounds(new Vector3D(0, 0, 0), new Vector3D(1, 1, 2), mesh.GetBounds(false));
            // Every triangle joins the two outlines.
            for (var t = 0; t < mesh.Triangles.Count; t += 3)
            {
                // Each triangle has a corner at Z 0 and one at Z 2, so none lies within a single
                // outline.
                var z = mesh.Triangles.Skip(t).Take(3).Select(i => mesh.GetVertices()[i].Z).ToList();
                Assert.Contains(0.0, z);
                Assert.Contains(2.0, z);
            }
        }

        [Fact]
        public void PolygonObjectFromABodyMovesItsOutlinesLikeTheBody()
        {
            List<Geometry.Solids.TreeCell> Cells(params string[] values) => values.Select(v => new Geometry.Solids.TreeCell { NumericValue = v }).ToList();
            var body = new Geometry.Solids.Body { Vertices = Cells("0", "0", "0", "1", "0", "0", "0", "1", "0"), Vertices2 = Cells("0", "0", "1", "1", "0", "1", "0", "1", "1") };
            body.TransformationMatrix3 = new Matrix4D(0, 0, 0, 0, 0, 5);
            body.TransformationMatrix = new Matrix4D(0, 0, 0, 100, 0, 0);

            var mesh = new PolygonObjectShapeDefinition(body).GetMesh(1);

            // As Solids/PolygonObject draws it: the first outline moved to Z 5, the second at Z 1,
            // both placed by the body at X 100.
            AssertNear(new Vector3D(100, 0, 5), mesh.GetVertices()[0]);
            AssertNear(new Vector3D(100, 0, 1), mesh.GetVertices()[1]);
            AssertBounds(new Vector3D(100, 0, 1), new Vector3D(101, 1, 5), mesh.GetBounds(false));
        }

        [Fact]
        public void EccentricCircularConeShiftsItsFarEnd()
        {
            // ra = 2, rb = 1: offsets of 1 are concentric, offsets of 0 drop the far centre by 1.
            var concentric = new EccentricCircularConeShapeDefinition(1, 0, 0, 4, 2, 1, 1, 6, 1, 1, Zero, Zero);
            // The same cone with the first offset dropped from 1 to 0.
            var eccentric = new EccentricCircularConeShapeDefinition(1, 0, 0, 4, 2, 1, 1, 6, 0, 1, Zero, Zero);

            var mesh = eccentric.GetMesh(8);

            Assert.Equal(eccentric.TriangleCount(8), Triangles(mesh));
            AssertBounds(new Vector3D(0, -2, -2), new Vector3D(6, 2, 2), concentric.GetBounds(8, false));
            AssertBounds(new Vector3D(0, -2, -2), new Vector3D(6, 2, 2), mesh.GetBounds(false));
            // The far centre drops to Y −1, and with radius 1 the far ring reaches Y −2, still
            // inside the bounds of the concentric cone.
            Assert.Equal(-2, mesh.GetVertices().Where(v => v.X > 5.9).Min(v => v.Y), 9);
            Assert.True(eccentric.GetCollider().Contains(new Vector3D(3, 0, 0), 0));
        }

        [Fact]
        public void CircleMeshIsAFlatDisc()
        {
            // D1 is read from its cell string as a diameter of 2; the disc lies flat at X 0 with Y
            // and Z within ±1.
            var body = new Geometry.Solids.Body { TransformationMatrix = Matrix4D.Identity };
            body.D1.NumericValue = "2";

            var mesh = new CircleShapeDefinition(body).GetMesh(8);

            Assert.Equal(32, Triangles(mesh));
            AssertBounds(new Vector3D(0, -1, -1), new Vector3D(0, 1, 1), mesh.GetBounds(false));
        }

        [Fact]
        public void PipingConnectorBreakSealTakesItsGrooveWidthAndWallFromTheBody()
        {
            var body = new Geometry.Solids.Body { TransformationMatrix = Matrix4D.Identity };
            body.TerminationClass.NumericValue = "100";
            body.PipingOutsideDiameter.NumericValue = "100";
            body.PipingInsideDiameter.NumericValue = "90";
            body.FlangeOrHubOutsideDiameter.NumericValue = "120";
            body.WallThicknessOrGrooveSetback.NumericValue = "2";
            body.FlangeOrMechanicalGrooveWidth.NumericValue = "10";

            var mesh = new PipingConnectorShapeDefinition(body).GetMesh(8);

            // The seal is 10 thick along X (the profile is swept towards -X) and reaches in to
            // radius 1, half the wall thickness.
            Assert.Equal(-10, mesh.GetBounds(false).Min.X, 6);
            Assert.Equal(0, mesh.GetBounds(false).Max.X, 6);
            Assert.Equal(1, mesh.GetVertices().Min(v => Math.Sqrt(v.Y * v.Y + v.Z * v.Z)), 6);
        }

        [Fact]
        public void EccentricRectangularPrismJoinsTheShiftedFarFace()
        {
            var prism = new EccentricRectangularPrismShapeDefinition(1, 0, 0, 2, 4, 1, 2, 10, 0.5, 1, Zero, Zero);

            var mesh = prism.GetMesh(1);

            Assert.Equal(12, Triangles(mesh));
            // The far face spans Y -0.5..0.5 and Z -1..1 (-1 + 1 - 2 + 1 and 1 + 1 - 2 + 1).
            AssertBounds(new Vector3D(0, -1, -2), new Vector3D(10, 1, 2), mesh.GetBounds(false));
            Assert.Equal(-0.5, mesh.GetVertices().Where(v => v.X > 9).Min(v => v.Y), 9);
            Assert.Equal(-1, mesh.GetVertices().Where(v => v.X > 9).Min(v => v.Z), 9);
            // Each face normal points away from a point inside the prism.
            var centre = new Vector3D(5, 0, 0);
            var normals = mesh.GetNormals();
            for (var i = 0; i < normals.Count; i++)
                Assert.True(Vector3D.Dot(normals[i], mesh.GetVertices()[i] - centre) > 0);
        }

        [Fact]
        public void TransitionElementIsTheConcentricEccentricTransitionElement()
        {
            // Bounds show Y within ±2 and Z within ±3 over a length of 10 along X.
            var element = new TransitionElementShapeDefinition(1, 2, 4, 6, 10, Zero, Zero);

            var mesh = element.GetMesh(16);

            Assert.Equal(element.TriangleCount(16), Triangles(mesh));
            AssertBounds(new Vector3D(0, -2, -3), new Vector3D(10, 2, 3), mesh.GetBounds(false));
            Assert.True(element.GetCollider().Contains(new Vector3D(5, 0, 0), 0));
        }

        [Fact]
        public void EccentricTransitionElementRoundEndAndItsHandlesSitAtTheOffsetAndTurnWithIt()
        {
            var element = new EccentricTransitionElementShapeDefinition(1, 0, Math.PI / 6, 2, 4, 4, 10, 1, 0.5, Zero, Zero);

            var circle = element.GetCircles().Single();

            // The mesh centres the round end at (Length3, Length4, Length5), tilted by Angle2.
            AssertNear(new Vector3D(10, 1, 0.5), circle.Translation);
            AssertNear(new Vector3D(Math.Cos(Math.PI / 6), 0, -Math.Sin(Math.PI / 6)), circle.Normal, 3);
            AssertNear(new Vector3D(10, 1, 0.5), element.GetAngularHandles().Last().Translation);
            AssertNear(new Vector3D(10, 0, 0.5), element.GetLinearHandles().First().Translation);

            // Turned a quarter about Z, the Length3 handle turns with the element.
            var turned = new EccentricTransitionElementShapeDefinition(1, 0, 0, 2, 4, 4, 10, 0, 0, new Vector3D(0, 0, Math.PI / 2), Zero);
            AssertNear(new Vector3D(0, 0, Math.PI / 2), turned.GetLinearHandles().ElementAt(1).Rotation);
        }

        [Fact]
        public void ExtrudedSolidMeshFacesOutward()
        {
            var profile = new List<Vector2D> { new Vector2D(0, 0), new Vector2D(2, 0), new Vector2D(2, 1), new Vector2D(0, 1) };

            var mesh = new ExtrudedSolidShapeDefinition(1, 0, 5, profile, Zero, Zero).GetMesh(8);

            // Walls and caps all face outwards: the signed volume is the prism's 2 * 1 * 5, and the
            // first wall, on the edge at Z 1, has its normal along +Z.
            var v = mesh.GetVertices();
            var volume = 0.0;
            // Summing the triple product of each triangle's corners over 6 gives the signed
            // volume, positive when the faces wind outward: 2 × 1 × 5 = 10.
            for (var t = 0; t < mesh.Triangles.Count; t += 3)
                volume += Vector3D.Dot(v[mesh.Triangles[t]], v[mesh.Triangles[t + 1]] * v[mesh.Triangles[t + 2]]) / 6;
            Assert.Equal(10, volume, 9);
            AssertNear(new Vector3D(0, 0, 1), mesh.GetNormals()[0]);
        }

        [Fact]
        public void TriangularSolidExtrudesARightTriangle()
        {
            // The translation (0,0,1) lifts everything by 1 in Z, so bounds run X 0..10, Y 0..2
            // and Z 1..4.
            var solid = new TriangularSolidShapeDefinition(1, 10, 2, 3, Zero, new Vector3D(0, 0, 1));

            var mesh = solid.GetMesh(1);

            Assert.Equal(solid.TriangleCount(1), Triangles(mesh));
            AssertBounds(new Vector3D(0, 0, 1), new Vector3D(10, 2, 4), mesh.GetBounds(false));
            Assert.True(solid.GetCollider().Contains(new Vector3D(5, 1, 2), 0));
        }

        [Fact]
        public void DefinitionReadsTheCellsOfABody()
        {
            // Cell values are strings; D1 4 and L1 10 come out as diameter and length, and the
            // matrix's quarter turn about Z is written as 90 degrees.
            var body = new Geometry.Solids.Body();
            body.D1.NumericValue = "4";
            body.L1.NumericValue = "10";
            body.TransformationMatrix = new Matrix4D(new Vector3D(0, 0, Math.PI / 2), new Vector3D(1, 2, 3));

            var cylinder = new CylinderShapeDefinition(body);

            Assert.Equal("0 PlaceCylinder 4 10 0 0 90 1 2 3", cylinder.CommandString().Single());
        }

        /// <summary>
        /// One instance of each shape kind built from small values, including a union with no
        /// shapes, for the Supports-flag theory.
        /// </summary>
        public static IEnumerable<object[]> Shapes()
        {
            var profile = new List<Vector2D> { new Vector2D(0, 0), new Vector2D(1, 0), new Vector2D(0, 1) };
            var points = new List<Vector3D> { new Vector3D(0, 0, 0), new Vector3D(1, 0, 0), new Vector3D(1, 1, 0) };
            var shapes = new ShapeDefinition[]
            {
                new ArcShapeDefinition(1, 1, 2, Zero, Zero),
                new BoxShapeDefinition(1, 1, 2, 3, Zero, Zero),
                new ConeShapeDefinition(1, 2, 1, 3, Zero, Zero),
                new CylinderShapeDefinition(1, 2, 3, Zero, Zero),
                new EccentricCircularConeShapeDefinition(1, 0, 0, 2, 1, 1, 1, 3, 0.5, 0.5, Zero, Zero),
                new EccentricRectangularPrismShapeDefinition(1, 0, 0, 1, 1, 1, 1, 3, 0, 0, Zero, Zero),
                new EccentricTransitionElementShapeDefinition(1, 0, 0, 1, 2, 2, 3, 0, 0, Zero, Zero),
                new ExtrudedSolidShapeDefinition(1, 0, 2, profile, Zero, Zero),
                new ExtrudedTextShapeDefinition(1, "a", 1, 1, Zero, Zero),
                new HexagonalSolidShapeDefinition(1, 2, 1, Zero, Zero),
                new LineShapeDefinition(1, points, Zero, Zero),
                new OctagonalSolidShapeDefinition(1, 2, 1, Zero, Zero),
                new PolygonObjectShapeDefinition(1, points, points),
                new RectangularTorusShapeDefinition(1, 1, 1, 1, 3, Zero, Zero),
                new RotationalSolidShapeDefinition(1, 0, Math.PI, profile, Zero, Zero),
                new SphereShapeDefinition(1, 2, Zero, Zero),
                new SphericalSegmentShapeDefinition(1, -1, 1, 2, 2, 1, Zero, Zero),
                new TorusShapeDefinition(1, 1, 1, 1, 3, Zero, Zero),
                new TransitionElementShapeDefinition(1, 1, 2, 2, 3, Zero, Zero),
                new TriangularSolidShapeDefinition(1, 3, 1, 1, Zero, Zero),
                new TruncatedRectangularPrismShapeDefinition(1, 2, 2, 1, 1, 3, Zero, Zero),
                new UnionShapeDefinition(1, new ShapeDefinition[0], Zero, Zero),
                new Arc2DShapeDefinition(1, 1, 2, 0, new Vector2D(0, 0)),
                new Box2DShapeDefinition(1, 1, 2, 0, new Vector2D(0, 0)),
                new PolygonObject2DShapeDefinition(1, profile, 0, Zero),
                new AngularHandle2DShapeDefinition(1, 0, 1, 1, "", 0, new Vector2D(0, 0)),
                new LinearHandle2DShapeDefinition(1, 0, 1, 1, "", 0, new Vector2D(0, 0)),
            };
            return shapes.Select(s => new object[] { s });
        }

        /// <summary>
        /// A caller checks a Supports flag before the member it guards; a true flag must not lead
        /// to a throw.
        /// </summary>
        [Theory]
        [MemberData(nameof(Shapes))]
        public void SupportsFlagsPromiseOnlyWhatWorks(ShapeDefinition shape)
        {
            // Each ToList forces a lazy sequence to run, so any throw happens inside the test.
            if (shape.SupportsCircles) shape.GetCircles().ToList();
            if (shape.SupportsEdges) shape.GetEdges().ToList();
            if (shape.SupportsHandles)
            {
                shape.GetAngularHandles().ToList();
                shape.GetLinearHandles().ToList();
            }
            if (shape.SupportsCornerPoints) shape.GetCornerPoints().ToList();
            if (shape.SupportsMidPoints) shape.GetMidPoints().ToList();
            if (shape.SupportsMeshGeneration) shape.GetMesh(8);
            if (shape.SupportsBounds) shape.GetBounds(8, false);
            if (shape.SupportsCenter) shape.GetCenter();
            if (shape.SupportsPathGeneration) shape.GetPath(8).ToList();
        }
    }
}
