/*
 * Round-trip tests for PrimitivesReader: command text is parsed into shape definitions, and
 * CommandString is expected to write back exactly the input lines. Besides single-line commands,
 * the tests cover multi-line forms (extruded text followed by its text line, union blocks closed
 * by EndUnion, PLY blocks), default values filled in for shorter argument lists, and the skipping
 * of lines that fail to parse. The last test uses the Read overload, which returns meshes instead
 * of definitions.
 */
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using Xunit;

namespace NewMath.Tests
{
    public class PrimitivesReaderTests
    {
        /// <summary>
        /// Each line is written the way CommandString writes it (degrees, 3 decimals), so reading
        /// it and writing it again gives the same text.
        /// </summary>
        [Theory]
        [InlineData("2 SetTexture wood.png UV")]
        [InlineData("2 SetTexture wood.png Cube 10 20 30 1 2 3")]
        [InlineData("2 SetTexture wood.png Spherical 0 90 0 0.5 0 0")]
        [InlineData("2 ClearTexture")]
        [InlineData("2 SetMaterial Steel")]
        [InlineData("2 ResetMaterial")]
        [InlineData("2 SetDiffuseColor 0.502 0.251 1 1")]
        [InlineData("2 PlaceBox 2 4 6 10 20 30 1.5 -2 3")]
        [InlineData("2 PlaceCone 4 2 6 0 -90 0 1 2 3")]
        [InlineData("2 PlaceCylinder 2 10 0 0 45 1 2 3")]
        [InlineData("2 PlaceEccentricCircularCone 10 20 4 2 1 0.5 6 1 1.5 0 0 0 1 2 3")]
        [InlineData("2 PlaceEccentricRectangularPrism 0 5 2 3 2 3 10 0.5 0.25 0 0 0 1 2 3")]
        [InlineData("2 PlaceEccentricTransitionElement 0 5 2 3 4 10 0.5 0.25 0 0 0 1 2 3")]
        [InlineData("2 PlaceExtrudedSolid 2 5 0 0 0 1 2 3 0 0 1 0 1 1 0 1")]
        [InlineData("2 PlaceLine 0 0 0 1 2 3 0 0 0 1 0 0 1 1 0")]
        [InlineData("2 PlaceDetectionCircles 0.5 0 90 1 2 3 0.25 45 0 4 5 6")]
        [InlineData("2 PlacePolygonObject 0 0 0 1 0 0 1 1 0 0 0 1 1 0 1 1 1 1")]
        [InlineData("2 PlaceHexagonalSolid 2 5 0 0 0 1 2 3")]
        [InlineData("2 PlaceOctagonalSolid 2 5 0 0 0 1 2 3")]
        [InlineData("2 PlaceRectangularTorus 90 1 2 5 0 0 0 1 2 3")]
        [InlineData("2 PlaceRotationalSolid 180 2 0 0 0 1 2 3 0 1 2 1")]
        [InlineData("2 PlaceSphere 2 0 0 0 1 2 3")]
        [InlineData("2 PlaceSphericalSegment -90 90 360 2 1 0 0 0 1 2 3")]
        [InlineData("2 PlaceTorus 90 1 1.5 5 0 0 0 1 2 3")]
        [InlineData("2 PlaceTransitionElement 2 3 4 10 0 0 0 1 2 3")]
        [InlineData("2 PlaceTriangularSolid 10 2 3 0 0 0 1 2 3")]
        [InlineData("2 PlaceTruncatedRectangularPrism 2 3 1 1.5 10 0 0 0 1 2 3")]
        public void LineReadsBackToTheSameCommand(string line)
        {
            // Single requires each line to yield exactly one definition, so texture, material and
            // colour lines are expected to produce definitions of their own as well.
            var definition = PrimitivesReader.ReadDefinitions(line).Single();

            // CommandString yields a sequence of lines, so a one-line command compares against a
            // one-element array.
            Assert.Equal(new[] { line }, definition.CommandString());
        }

        [Fact]
        public void MultiLineCommandsReadBackToTheSameLines()
        {
            // The line after PlaceExtrudedText carries its text, spaces included; the outer union
            // holds an inner union (with its box, closed by the first EndUnion) and a sphere, and
            // the second EndUnion closes the outer one.
            var lines = new[]
            {
                "1 PlaceExtrudedText 0.5 0.1 0 0 90 10 20 30",
                "Text with spaces",
                "3 PlaceUnion 0 0 90 10 20 30",
                "3 PlaceUnion 0 0 0 5 0 0",
                "3 PlaceBox 1 1 1 0 0 0 0 0 0",
                "3 EndUnion",
                "3 PlaceSphere 2 0 0 0 5 0 0",
                "3 EndUnion",
            };

            // Joined with \r\n here and with \n in later tests, so both line endings are read.
            var definitions = PrimitivesReader.ReadDefinitions(string.Join("\r\n", lines)).ToList();

            Assert.Equal(2, definitions.Count);
            Assert.Equal(lines, definitions.SelectMany(d => d.CommandString()));
            // Translations are used as given, not as angles.
            Assert.Equal(new Vector3D(10, 20, 30), definitions[0].Translation);
            Assert.Equal(new Vector3D(10, 20, 30), definitions[1].Translation);
            // The outer union's two children are the inner union and the sphere; the box is a
            // child of the inner union.
            Assert.Equal(2, ((UnionShapeDefinition)definitions[1]).Shapes.Count());
        }

        [Fact]
        public void PlyBlockReadsBackToTheSameLines()
        {
            // The PLY lines are produced by writing out a box mesh of 12 triangles.
            var ply = new PlyShapeDefinition(5, new BoxShapeDefinition(1, 1, 2, 3, Vector3D.Zero, Vector3D.Zero).GetMesh(1));
            var lines = ply.CommandString().ToList();

            // ReadDefinitions also accepts a sequence of lines; the sphere line after the block
            // checks that reading resumes once the PLY data ends.
            var definitions = PrimitivesReader.ReadDefinitions(lines.Concat(new[] { "1 PlaceSphere 2 0 0 0 0 0 0" })).ToList();

            Assert.Equal(2, definitions.Count);
            Assert.Equal(lines, definitions[0].CommandString());
            Assert.Equal(12, definitions[0].GetMesh(1).Triangles.Count / 3);
            Assert.Equal(ShapeType.Sphere, definitions[1].ShapeType);
        }

        [Fact]
        public void ShortFormsFillInTheMissingValues()
        {
            // The second torus line ends with a space, which must not count as an extra, empty
            // argument.
            var definitions = PrimitivesReader.ReadDefinitions(new[]
            {
                "1 PlaceTorus 90 1 5 0 0 0 1 2 3",
                "1 PlaceTorus 90 1 5 0 0 0 1 2 3 ",
                "1 PlaceEccentricCircularCone 0 0 4 2 6 1 1 0 0 0 1 2 3",
            }).ToList();

            // The nine-value torus comes back with ten values, its 1 written twice; the
            // thirteen-value cone comes back with fifteen, gaining 1 1 ahead of the 6.
            Assert.Equal("1 PlaceTorus 90 1 1 5 0 0 0 1 2 3", definitions[0].CommandString().Single());
            Assert.Equal("1 PlaceTorus 90 1 1 5 0 0 0 1 2 3", definitions[1].CommandString().Single());
            Assert.Equal("1 PlaceEccentricCircularCone 0 0 4 2 1 1 6 1 1 0 0 0 1 2 3", definitions[2].CommandString().Single());
        }

        [Fact]
        public void UnreadableLinesAreSkippedAndReadingGoesOn()
        {
            // The first five lines each fail differently: a non-number, too few values, an unknown
            // command, an unknown texture mode, no command at all; the double space before
            // PlaceSphere also makes its line unreadable, so only the last line yields a
            // definition.
            var definitions = PrimitivesReader.ReadDefinitions(string.Join("\n",
                "1 PlaceBox 1 x 1 0 0 0 0 0 0",
                "1 PlaceBox 1 1",
                "1 PlaceNothing 1 2 3",
                "1 SetTexture t.png Unknown",
                "lonely",
                "1  PlaceSphere 2 0 0 0 0 0 0",
                "1 PlaceSphere 2 0 0 0 0 0 0")).ToList();

            Assert.Equal(ShapeType.Sphere, Assert.Single(definitions).ShapeType);
        }

        [Fact]
        public void UnfinishedPlyBlockYieldsNothing()
        {
            // Three vertices are declared but only one vertex line follows, so the block never
            // completes and nothing is returned.
            var definitions = PrimitivesReader.ReadDefinitions(new[] { "1 PlacePly", "ply", "element vertex 3", "end_header", "0 0 0" });

            Assert.Empty(definitions);
        }

        [Fact]
        public void ReadGivesMeshesOfTheMeshShapesOnly()
        {
            // Only the two Place lines become meshes; the colour and material lines produce none.
            var meshes = PrimitivesReader.Read(string.Join("\n",
                "1 SetDiffuseColor 1 0 0 1",
                "1 PlaceCylinder 2 10 0 0 0 0 0 0",
                "1 SetMaterial Steel",
                "1 PlaceBox 1 1 1 0 0 0 0 0 0"), 0, 8, true).ToList();

            Assert.Equal(2, meshes.Count);
            // 32 = 4 × 8: four triangles per segment for the cylinder at the 8 passed above; the
            // box gives its 12 regardless.
            Assert.Equal(32, meshes[0].Triangles.Count / 3);
            Assert.Equal(12, meshes[1].Triangles.Count / 3);
        }
    }
}
