/*
 * Tests for mesh shape detection. DetectShape takes a list of meshes, a DetectionMode, a guid, a
 * name and a number and returns a list of shape definitions whose first entry, where the tests
 * check it, is a ColorShapeDefinition, followed by the fitted cylinders, cones or tori, or by a
 * PlyShapeDefinition holding the mesh when nothing fits. Meshes come from the library's own Place
 * generators, so their sizes are known; Merge joins several into one mesh, and AssertClose and
 * AssertEnds compare points by distance. The names revitpipe and revittorus, in upper or lower
 * case, switch on detection paths that the later tests cover.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids;
using NewMath.Geometry.Solids.Detection;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using Xunit;
using DetectionBody = NewMath.Geometry.Solids.Detection.Body;

namespace NewMath.Tests
{
    public class DetectionTests
    {
        /// <summary>
        /// Runs detection on one mesh with an empty guid, a default value and 0.1 as the last
        /// argument.
        /// </summary>
        private static List<ShapeDefinition> Detect(PseudoMesh mesh, DetectionMode mode = DetectionMode.Primitives, string name = "part")
        {
            return new DetectionBody().DetectShape(new List<PseudoMesh> { mesh }, mode, Guid.Empty, name, default, 0.1);
        }

        private static PseudoMesh Cylinder(double diameter = 0.2, double length = 1.5)
        {
            // A capped cylinder of 16 segments placed at (1, 2, 3), with 0.3, 0.4, 0.5 as the
            // preceding three arguments.
            return CylinderShapeDefinition.PlaceCylinder(diameter, length, 0.3, 0.4, 0.5, 1, 2, 3, 16, true, null);
        }

        private static PseudoMesh Merge(params PseudoMesh[] parts)
        {
            var vertices = new List<Vector3D>();
            var triangles = new List<int>();
            var normals = new List<Vector3D>();
            foreach (var part in parts)
            {
                // Each part's indices are shifted by the number of vertices already collected, so
                // a second part's index 0 points at the first vertex of that part, not of the
                // first.
                var offset = vertices.Count;
                vertices.AddRange(part.GetVertices());
                normals.AddRange(part.GetNormals());
                triangles.AddRange(part.Triangles.Select(i => i + offset));
            }

            return new PseudoMesh(vertices, triangles, normals);
        }

        /// <summary>
        /// A 90° bend (R 1, tube 0.2, no caps of its own) between two sockets of diameter 0.26 and
        /// length 0.3, shifted along X.
        /// </summary>
        private static PseudoMesh PvcBend(double shift)
        {
            var bend = TorusShapeDefinition.PlaceTorus(Math.PI / 2, 0.2, 1, 1, 0, 0, 0, shift, 0, 0, 16, null);
            // 2 · 16 · 3 = 96 indices, 32 triangles, are cut from the end of the index list: the
            // two 16-segment end caps the summary leaves out.
            bend.Triangles.RemoveRange(bend.Triangles.Count - 2 * 16 * 3, 2 * 16 * 3);
            // The first socket sits at x = shift, turned by π; the second at (shift + 1, 1, 0),
            // the far end of the quarter bend of radius 1, turned by π/2.
            return Merge(bend,
                CylinderShapeDefinition.PlaceCylinder(0.26, 0.3, 0, 0, Math.PI, shift, 0, 0, 16, true, null),
                CylinderShapeDefinition.PlaceCylinder(0.26, 0.3, 0, 0, Math.PI / 2, shift + 1, 1, 0, 16, true, null));
        }

        private static void AssertClose(Vector3D expected, Vector3D actual, double precision = 0.005)
        {
            // Checks the distance between the points, not each component, and prints both points
            // on failure.
            Assert.True(expected.DistanceTo(actual) < precision, $"expected {expected.X} {expected.Y} {expected.Z}, got {actual.X} {actual.Y} {actual.Z}");
        }

        /// <summary>
        /// The bend runs between start and end, in either direction.
        /// </summary>
        private static void AssertEnds(Vector3D start, Vector3D end, TorusShapeDefinition torus)
        {
            // The first two corner points are taken as the bend's two ends; they are swapped when
            // the second lies nearer start, so either direction passes.
            var actual = torus.GetCornerPoints().Take(2).ToList();
            if (start.DistanceTo(actual[0]) > start.DistanceTo(actual[1])) actual.Reverse();
            AssertClose(start, actual[0]);
            AssertClose(end, actual[1]);
        }

        [Fact]
        public void DetectShape_FlatCylinderMesh_GivesCylinderWithItsDiameterAndLength()
        {
            // A disc, whose axis is its shortest principal axis; the improver test takes a long one.
            var result = Detect(Cylinder(0.4, 0.1));

            // One colour definition plus one cylinder, with diameter 0.4 and length 0.1 read back
            // from the flat disc.
            Assert.Equal(2, result.Count);
            Assert.IsType<ColorShapeDefinition>(result[0]);
            var cylinder = Assert.IsType<CylinderShapeDefinition>(result[1]);
            Assert.Equal(0.4, cylinder.Diameter, 3);
            Assert.Equal(0.1, cylinder.Length, 3);
        }

        [Theory]
        [InlineData(Math.PI / 2, 1.0)]
        [InlineData(Math.PI * 2, 1.0)]
        [InlineData(Math.PI / 2, 0.6)]
        public void DetectShape_TorusMesh_GivesTorusOfTheSameBend(double angle, double aspectRatio)
        {
            // A bend of radius 1 and tube 0.2 with a given sweep and aspect ratio; the full 2π
            // turn has no ends, so AssertEnds is only used below that.
            var source = new TorusShapeDefinition(1, angle, 0.2, aspectRatio, 1, new Vector3D(0.3, -0.2, 1), new Vector3D(1, 2, 3));

            var result = Detect(source.GetMesh(16));

            Assert.Equal(2, result.Count);
            var torus = Assert.IsType<TorusShapeDefinition>(result[1]);
            Assert.Equal(angle, torus.Angle, 3);
            Assert.Equal(0.2, torus.Diameter, 3);
            Assert.Equal(aspectRatio, torus.AspectRatio1, 3);
            Assert.Equal(1, torus.Radius, 3);
            if (angle < 2 * Math.PI)
                AssertEnds(source.GetCornerPoints().First(), source.GetCornerPoints().ElementAt(1), torus);
            // Comparing the centres of both meshes' bounds checks that the torus is also placed
            // where the source was.
            AssertClose(source.GetMesh(16).GetBounds(false).Center, torus.GetMesh(16).GetBounds(false).Center);
        }

        [Fact]
        public void DetectShape_ConeMesh_GivesCone()
        {
            // Apex first, then the base ring, as the cone detector reads a mesh.
            var vertices = new List<Vector3D> { new Vector3D(0, 0, 0.5) };
            var triangles = new List<int>();
            for (var i = 0; i < 20; i++)
            {
                var a = i * 2 * Math.PI / 20;
                vertices.Add(new Vector3D(0.15 * Math.Cos(a), 0.15 * Math.Sin(a), 0));
                // A fan from the apex, vertex 0, to consecutive ring vertices; the modulo closes
                // the ring, so the last triangle uses vertices 20 and 1.
                triangles.AddRange(new[] { 0, 1 + i, 1 + (i + 1) % 20 });
            }

            // Every normal is set to +Z, so the cone must be found from positions alone; diameter
            // 0.3 is twice the ring radius 0.15 and length 0.5 the apex height.
            var result = Detect(new PseudoMesh(vertices, triangles, vertices.Select(v => new Vector3D(0, 0, 1)).ToList()));

            var cone = Assert.IsType<ConeShapeDefinition>(result[1]);
            Assert.Equal(0.3, cone.Diameter1, 3);
            Assert.Equal(0.5, cone.Length, 3);
        }

        [Fact]
        public void DetectShape_ConeMeshWithoutTip_IsNoCylinder()
        {
            // Both ends fit a circle, but of radii 0.2 and 0.18.
            var result = Detect(ConeShapeDefinition.PlaceCone(0.4, 0.36, 1.5, 0.3, 0.4, 0.5, 1, 2, 3, 16, true, null));

            // With no cylinder fitting, the mesh falls back to a ply entry.
            Assert.IsType<PlyShapeDefinition>(result[1]);
        }

        [Fact]
        public void DetectShape_RevitPipe_SkipsTheBoundsCheckOnlyForTheMeshItFitted()
        {
            // The thin cone has no caps for the revit detection; its end radii 0.015 and 0.023 fit
            // a cylinder of the narrow end, which the cone's bounds reject.
            var cone = ConeShapeDefinition.PlaceCone(0.03, 0.046, 1.5, 0, 0, 0, 1, 2, 3, 16, false, null);

            // Two meshes in one call: the capped cylinder stays a primitive at index 1, while the
            // cone after it becomes a ply entry at index 2.
            var result = new DetectionBody().DetectShape(new List<PseudoMesh> { Cylinder(), cone }, DetectionMode.Primitives, Guid.Empty, "revitpipe", default, 0.1);

            Assert.Equal(3, result.Count);
            Assert.IsNotType<PlyShapeDefinition>(result[1]);
            Assert.IsType<PlyShapeDefinition>(result[2]);
        }

        [Fact]
        public void DetectShape_LumpyMesh_FallsBackToPly()
        {
            var vertices = new List<Vector3D>
            {
                new Vector3D(0, 0, 0), new Vector3D(1, 0, 0), new Vector3D(1, 1.3, 0), new Vector3D(0, 1, 0.2),
                new Vector3D(0, 0, 1), new Vector3D(1.4, 0, 1), new Vector3D(1, 1, 1), new Vector3D(0.1, 1, 1.5),
            };
            // Eight corners of a distorted box, two triangles per face; the vertex list also
            // serves as normals, and no primitive fits.
            var triangles = new List<int> { 0, 2, 1, 0, 3, 2, 4, 5, 6, 4, 6, 7, 0, 1, 5, 0, 5, 4, 1, 2, 6, 1, 6, 5, 2, 3, 7, 2, 7, 6, 3, 0, 4, 3, 4, 7 };
            var mesh = new PseudoMesh(vertices, triangles, vertices);

            var result = Detect(mesh);

            Assert.Equal(2, result.Count);
            // The ply entry holds the very mesh passed in, not a copy.
            Assert.Same(mesh, Assert.IsType<PlyShapeDefinition>(result[1]).TriangleMesh);
        }

        /// <summary>
        /// Ply modes make the cylinder a ply entry, only the Primitives modes with Green add a
        /// green colour entry before it, and only the Ply modes with Circles record circles on the
        /// mesh.
        /// </summary>
        [Theory]
        [InlineData(DetectionMode.Primitives, false, false, false)]
        [InlineData(DetectionMode.PrimitivesAndGreen, false, true, false)]
        [InlineData(DetectionMode.PrimitivesAndCircles, false, false, false)]
        [InlineData(DetectionMode.PrimitivesAndCirclesAndGreen, false, true, false)]
        [InlineData(DetectionMode.Ply, true, false, false)]
        [InlineData(DetectionMode.PlyAndGreen, true, false, false)]
        [InlineData(DetectionMode.PlyAndCircles, true, false, true)]
        [InlineData(DetectionMode.PlyAndCirclesAndGreen, true, false, true)]
        public void DetectShape_Mode_SwitchesDetectionGreenAndCircles(DetectionMode mode, bool ply, bool green, bool circles)
        {
            var mesh = Cylinder();

            var result = Detect(mesh, mode);

            Assert.IsType<ColorShapeDefinition>(result[0]);
            Assert.Equal(green, result.Count == 3);
            if (green) Assert.Equal(new UnityEngine.Color(0, 1, 0, 1), result[1].Color);
            // result[^1] is the last entry: the cylinder or its ply fallback, after the optional
            // green entry.
            Assert.IsType(ply ? typeof(PlyShapeDefinition) : typeof(CylinderShapeDefinition), result[^1]);
            // The two caps of a fallback mesh are found as circles.
            Assert.Equal(circles ? 2 : 0, mesh.DetectedCircles?.Count ?? 0);
        }

        [Fact]
        public void SolidGeometryImprover_ReturnsCommandLinesAndDefinitions()
        {
            var mesh = Cylinder();
            var improver = new SolidGeometryImprover();

            // GetPrimitives returns text lines, the second starting with the command name followed
            // by diameter and length; DetectGeometry takes raw vertex and index lists and returns
            // the same kind of definitions.
            var lines = improver.GetPrimitives(new List<PseudoMesh> { mesh }, DetectionMode.Primitives, 0.1);
            var shapes = improver.DetectGeometry(mesh.GetVertices().ToList(), mesh.Triangles, DetectionMode.Primitives, 0.1);

            Assert.Equal(2, lines.Count);
            Assert.StartsWith("1 PlaceCylinder 0.2 1.5 ", lines[1]);
            Assert.IsType<CylinderShapeDefinition>(shapes[1]);
        }

        [Fact]
        public void DetectShape_RevitTorus_PvcBendGivesSocketsAndBend()
        {
            var result = Detect(PvcBend(0), name: "RevitTorus");

            // Colour, two sockets of diameter 0.26 and length 0.3, and the bend, whose ends are
            // (0, 0, 0) and (1, 1, 0), a quarter turn of radius 1.
            Assert.Equal(4, result.Count);
            var socket = Assert.IsType<CylinderShapeDefinition>(result[1]);
            Assert.Equal(0.26, socket.Diameter, 3);
            Assert.Equal(0.3, socket.Length, 3);
            Assert.IsType<CylinderShapeDefinition>(result[2]);
            var torus = Assert.IsType<TorusShapeDefinition>(result[3]);
            Assert.Equal(Math.PI / 2, torus.Angle, 3);
            Assert.Equal(0.2, torus.Diameter, 3);
            Assert.Equal(1, torus.Radius, 3);
            AssertEnds(new Vector3D(0, 0, 0), new Vector3D(1, 1, 0), torus);
        }

        [Fact]
        public void DetectShape_RevitTorus_PlainBendGivesQuarterTorusFromCaps()
        {
            // A capped quarter bend at (1, 2, 3), turned by 0.7, detected under the lower-case
            // name, must give exactly one torus after the colour entry.
            var mesh = TorusShapeDefinition.PlaceTorus(Math.PI / 2, 0.2, 1, 1, 0, 0, 0.7, 1, 2, 3, 16, null);

            var result = Detect(mesh, name: "revittorus");

            var torus = Assert.IsType<TorusShapeDefinition>(Assert.Single(result.Skip(1)));
            Assert.Equal(0.2, torus.Diameter, 3);
            Assert.Equal(1, torus.Radius, 3);
        }

        [Fact]
        public void DetectShape_RevitTorus_ChecksEachMeshOnlyAgainstItsOwnEntries()
        {
            // Before the mend the second bend was checked against the first one's entries too.
            var result = new DetectionBody().DetectShape(new List<PseudoMesh> { PvcBend(0), PvcBend(5) }, DetectionMode.Primitives, Guid.Empty, "revittorus", default, 0.1);

            Assert.Equal(2, result.OfType<TorusShapeDefinition>().Count());
            Assert.Empty(result.OfType<PlyShapeDefinition>());
        }

        [Fact]
        public void DetectShape_RevitPipeFailingBounds_LeavesNoEntryBehind()
        {
            // A capped pipe plus a stray triangle: the caps give a cylinder, whose bounds miss the
            // mesh's, so the mesh becomes a ply mesh and the cylinder must go.
            var stray = new PseudoMesh(new List<Vector3D> { new Vector3D(4, 4, 4), new Vector3D(4.1, 4, 4), new Vector3D(4, 4.1, 4) }, new List<int> { 0, 1, 2 }, new List<Vector3D> { default, default, default });

            // Only the colour entry and the ply entry remain; no cylinder is left in the list.
            var result = Detect(Merge(Cylinder(), stray), name: "revitpipe");

            Assert.Equal(2, result.Count);
            Assert.IsType<PlyShapeDefinition>(result[1]);
        }
    }
}
