/*
 * Checks the solid bodies and the code around them. Each body's ToString writes OpenGL-style lines
 * (glPushMatrix, glMultMatrixd, glColor4d, glBegin/glVertex3f/glEnd blocks, glPopMatrix). Numbers
 * and Blocks parse these back to test sizes, detail levels and vertex positions. Static
 * SuperSymbolCommand methods write space-separated "aspect Place… numbers" lines, which are
 * checked token by token and some read back through PrimitivesReader. Renderer output, Shape round
 * trips and the cylinder, extruded-solid and torus mesh generators follow; the generators are
 * judged by edge use and signed volume.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry;
using NewMath.Geometry.Solids;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using NewMath.Geometry.Solids.Generation;
using NewMath.Smart3D;
using UnityEngine;
using Xunit;
using Cylinder = NewMath.Geometry.Solids.Cylinder;

namespace NewMath.Tests
{
    public class SolidsTests
    {
        // The bodies write numbers invariantly whatever the current culture, so the tests write
        // them under one with decimal commas and its own minus sign and read them invariantly.
        private static T UnderDecimalCommas<T>(Func<T> write)
        {
            // The culture is saved first and restored in finally, so a failing assertion or an
            // exception inside write cannot leave later tests running under sv-SE.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("sv-SE");
            try
            {
                return write();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Passing the ToString method group lets it run inside the culture switch, not before it.
        /// </summary>
        private static string Gl(Body body) => UnderDecimalCommas(body.ToString);

        private static double[] Numbers(string line)
        {
            // Takes everything after the first '(' and drops the trailing ')', then splits on
            // commas, braces and spaces. "glColor4d(1,0,0,1)" gives 1, 0, 0, 1, and the
            // glMultMatrixd line gives its 16 entries. A decimal comma would split one number in
            // two and change the count, and a non-ASCII minus would fail the invariant parse.
            var inner = line.Substring(line.IndexOf('(') + 1).TrimEnd(')');
            return inner.Split(new[] { ',', '{', '}', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }

        // The vertices of each glBegin block, in order.
        private static List<List<Vector3D>> Blocks(string gl)
        {
            // A glBegin line opens a new block and each glVertex3f adds to the latest one. Every
            // other line, glEnd included, is ignored, so blocks come out in writing order.
            var blocks = new List<List<Vector3D>>();
            foreach (var line in gl.Split('\n'))
            {
                if (line.StartsWith("glBegin("))
                    blocks.Add(new List<Vector3D>());
                else if (line.StartsWith("glVertex3f("))
                {
                    var n = Numbers(line);
                    Assert.Equal(3, n.Length);
                    blocks[blocks.Count - 1].Add(new Vector3D(n[0], n[1], n[2]));
                }
            }
            return blocks;
        }

        private static void AssertNear(Vector3D expected, Vector3D actual)
        {
            // Six decimal places absorb the rounding of trigonometric positions and of the written
            // text.
            Assert.Equal(expected.X, actual.X, 6);
            Assert.Equal(expected.Y, actual.Y, 6);
            Assert.Equal(expected.Z, actual.Z, 6);
        }

        private static List<TreeCell> Cells(params double[] values)
        {
            // Each value becomes a cell holding its invariant text, the form the bodies read.
            return values.Select(v => new TreeCell { NumericValue = v.ToString(CultureInfo.InvariantCulture) }).ToList();
        }

        /// <summary>
        /// Builds a fresh body from its type name. PolygonObject gets two triangular outlines, the
        /// second raised by 1 in Z, and SphericalSegment gets cells for A1 and A2. Any other name
        /// throws ArgumentException.
        /// </summary>
        private static Body Make(string kind)
        {
            switch (kind)
            {
                case "Box": return new Box();
                case "Cone": return new Cone();
                case "Cylinder": return new Cylinder();
                case "EccentricCircularCone": return new EccentricCircularCone();
                case "EccentricRectangularPrism": return new EccentricRectangularPrism();
                case "EccentricTransitionElement": return new EccentricTransitionElement();
                case "HexagonalSolid": return new HexagonalSolid();
                case "OctagonalSolid": return new OctagonalSolid();
                case "PolygonObject": return new PolygonObject { Vertices = Cells(0, 0, 0, 1, 0, 0, 0, 1, 0), Vertices2 = Cells(0, 0, 1, 1, 0, 1, 0, 1, 1) };
                case "RectangularTorus": return new RectangularTorus();
                case "Sphere": return new Sphere();
                case "SphericalSegment": return new SphericalSegment { A1 = Cells(0)[0], A2 = Cells(1)[0] };
                case "TruncatedRectangularPrism": return new TruncatedRectangularPrism();
            }
            throw new ArgumentException(kind);
        }

        [Fact]
        public void BoxWritesMatrixColourAndTwoStripsOfEightCorners()
        {
            var box = new Box { TransformationMatrix = new Matrix4D(0, 0, 0, 1, 2, 3) };
            box.L1.NumericValue = "10";
            box.L2.NumericValue = "4";
            box.L3.NumericValue = "6";
            box.SetColor(255, 0, 0, 255);

            var gl = Gl(box);
            var lines = gl.Split('\n');

            Assert.Equal("glPushMatrix()", lines[0]);
            Assert.StartsWith("glMultMatrixd({", lines[1]);
            // The matrix is written row by row: identity rotation, with the translation 1, 2, 3 in
            // the fourth column.
            Assert.Equal(new double[] { 1, 0, 0, 1, 0, 1, 0, 2, 0, 0, 1, 3, 0, 0, 0, 1 }, Numbers(lines[1]));
            // Colour channels 255, 0, 0, 255 come out as fractions: 1, 0, 0, 1.
            Assert.Equal("glColor4d(1,0,0,1)", lines[2]);
            Assert.Equal("glPopMatrix()", lines[lines.Length - 1]);
            var blocks = Blocks(gl);
            Assert.Equal(new[] { 8, 8 }, blocks.Select(b => b.Count));
            // The corners span X from 0 to L1 = 10, Y over ±L3 / 2 = ±3 and Z over ±L2 / 2 = ±2.
            // The first corner and the last corner of the second strip are opposite each other.
            AssertNear(new Vector3D(0, -3, 2), blocks[0][0]);
            AssertNear(new Vector3D(10, 3, -2), blocks[1][7]);
            Assert.All(blocks.SelectMany(b => b), v => Assert.True((v.X == 0 || v.X == 10) && Math.Abs(v.Y) == 3 && Math.Abs(v.Z) == 2));
        }

        [Fact]
        public void CylinderWritesSideStripAndTwoCapsOnItsCircle()
        {
            var cylinder = new Cylinder();
            cylinder.L1.NumericValue = "10";
            cylinder.D1.NumericValue = "50";

            var blocks = Blocks(Gl(cylinder));

            // 36 sections below a diameter of 100: 37 pairs in the strip, centre + 37 in each fan.
            Assert.Equal(new[] { 74, 38, 38 }, blocks.Select(b => b.Count));
            AssertNear(new Vector3D(0, 25, 0), blocks[0][0]);
            // The near cap's fan is centred at the origin and the far cap's at X = L1 = 10. D1 =
            // 50 gives the radius of 25 that is checked on the strip.
            AssertNear(new Vector3D(0, 0, 0), blocks[1][0]);
            AssertNear(new Vector3D(10, 0, 0), blocks[2][0]);
            Assert.All(blocks[0], v => Assert.Equal(25, Math.Sqrt(v.Y * v.Y + v.Z * v.Z), 6));
            Assert.All(blocks[2].Skip(1), v => Assert.Equal(10, v.X));
            // Each far vertex of the strip lies at its near vertex's angle.
            for (int i = 0; i < blocks[0].Count; i += 2)
                AssertNear(blocks[0][i] + new Vector3D(10, 0, 0), blocks[0][i + 1]);
        }

        [Fact]
        public void ConeSideJoinsEachNearVertexToTheFarVertexAtItsAngle()
        {
            var cone = new Cone();
            cone.L1.NumericValue = "10";
            // Equal diameters of 0.05 give a radius of 0.025 at both ends, so the two vertices of
            // each side pair differ only by the length along X.
            cone.D1.NumericValue = "0.05";
            cone.D2.NumericValue = "0.05";

            var side = Blocks(Gl(cone))[0];

            // 8 segments below a diameter of 0.1: 9 pairs, the first from (0,0.025,0) to
            // (10,0.025,0).
            Assert.Equal(18, side.Count);
            AssertNear(new Vector3D(0, 0.025, 0), side[0]);
            for (int i = 0; i < side.Count; i += 2)
                AssertNear(side[i] + new Vector3D(10, 0, 0), side[i + 1]);
        }

        [Fact]
        public void RectangularTorusWallsLieOnTheirRadiiAroundTheSweepCentre()
        {
            var torus = new RectangularTorus();
            torus.A1.NumericValue = (Math.PI / 2).ToString(CultureInfo.InvariantCulture);
            torus.L1.NumericValue = "2";
            torus.L2.NumericValue = "1";
            torus.R1.NumericValue = "10";

            var blocks = Blocks(Gl(torus));

            // Four strips of 37 pairs (36 steps), then the two end caps.
            Assert.Equal(new[] { 74, 74, 74, 74, 4, 4 }, blocks.Select(b => b.Count));
            // The sweep centre is (0, R1): the outer wall starts at (0, 10 - 11).
            AssertNear(new Vector3D(0, -1, -0.5), blocks[0][0]);
            // The outer and inner walls lie at R1 ± L1 / 2, that is 11 and 9, from the sweep
            // centre; L2 = 1 gives Z values of ±0.5.
            Assert.All(blocks[0], v => Assert.Equal(11, new Vector3D(v.X, v.Y - 10, 0).Magnitude, 6));
            Assert.All(blocks[1], v => Assert.Equal(9, new Vector3D(v.X, v.Y - 10, 0).Magnitude, 6));
            // A quarter sweep ends on the X axis side: (11, 10) for the outer wall.
            AssertNear(new Vector3D(11, 10, 0.5), blocks[0][73]);
        }

        [Fact]
        public void EccentricTransitionElementWritesNumbersFromItsCells()
        {
            var element = new EccentricTransitionElement();
            element.L1.NumericValue = "4";
            element.L2.NumericValue = "2";
            element.L3.NumericValue = "10";
            element.L4.NumericValue = "1";
            element.L5.NumericValue = "0.5";
            element.D1.NumericValue = "2";
            element.A1.NumericValue = "0";
            element.A2.NumericValue = "0";

            var gl = Gl(element);
            var blocks = Blocks(gl);

            // No stray glWriteEnd text may appear, and each glBegin must be matched by exactly one
            // glEnd() line.
            Assert.DoesNotContain("glWriteEnd", gl);
            Assert.Equal(gl.Split('\n').Count(l => l.StartsWith("glBegin")), gl.Split('\n').Count(l => l == "glEnd()"));
            // The first block, of 38, is the round end with its centre first. The last block, of
            // 4, closes on a rectangular corner.
            Assert.Equal(new[] { 38, 11, 11, 11, 11, 3, 3, 3, 3, 4 }, blocks.Select(b => b.Count));
            // The round end is centred at (L3, L4, L5) with radius D1 / 2.
            AssertNear(new Vector3D(10, 1, 0.5), blocks[0][0]);
            // The rim lies at radius D1 / 2 = 1 from that centre.
            Assert.All(blocks[0].Skip(1), v => Assert.Equal(1, new Vector3D(v.X - 10, v.Y - 1, v.Z - 0.5).Magnitude, 6));
            // The rectangular end: corners (0, ±L1/2, ±L2/2).
            AssertNear(new Vector3D(0, -2, 1), blocks[1][0]);
            // The last block ends on the same corner that starts the rectangular end, (0, -L1/2,
            // L2/2).
            AssertNear(new Vector3D(0, -2, 1), blocks[9][3]);
        }

        [Theory]
        [InlineData("HexagonalSolid", 6, 2)]
        [InlineData("OctagonalSolid", 8, 2.6131259297527532)]
        public void PrismSidesAndCapsLieOnTheOutline(string kind, int sides, double circumradius)
        {
            // L4 = 2 is the side of both outlines: the hexagon's circumradius, the octagon's
            // 2 / (2 sin 22.5°).
            var body = Make(kind);
            // L1 = 10 is the length along X, which puts the far cap at X = 10.
            body.L1.NumericValue = "10";
            body.L4.NumericValue = "2";

            var blocks = Blocks(Gl(body));

            // One four-corner strip per side, then a fan on the far and on the near cap: the
            // centre and the rim closed on its first point.
            Assert.Equal(Enumerable.Repeat(4, sides).Concat(new[] { sides + 2, sides + 2 }), blocks.Select(b => b.Count));
            // The rim gathers every strip corner and both fans without their centres; all of these
            // must lie at the circumradius in the YZ plane.
            var rim = blocks.Take(sides).SelectMany(b => b).Concat(blocks[sides].Skip(1)).Concat(blocks[sides + 1].Skip(1)).ToList();
            Assert.All(rim, v => Assert.Equal(circumradius, new Vector3D(0, v.Y, v.Z).Magnitude, 6));
            // The far fan and each strip's third corner lie at X = 10; the near fan and each
            // strip's first corner lie at X = 0.
            Assert.All(blocks[sides].Concat(blocks.Take(sides).Select(b => b[2])), v => Assert.Equal(10, v.X));
            Assert.All(blocks[sides + 1].Concat(blocks.Take(sides).Select(b => b[0])), v => Assert.Equal(0, v.X));
            AssertNear(new Vector3D(10, 0, 0), blocks[sides][0]);
            // Rounded to six places, the far fan's rim has exactly `sides` distinct points, so its
            // extra point repeats one of them and closes the rim.
            Assert.Equal(sides, blocks[sides].Skip(1).Select(v => (Math.Round(v.Y, 6), Math.Round(v.Z, 6))).Distinct().Count());
        }

        [Theory]
        [InlineData("Box")]
        [InlineData("Cone")]
        [InlineData("Cylinder")]
        [InlineData("EccentricCircularCone")]
        [InlineData("EccentricRectangularPrism")]
        [InlineData("EccentricTransitionElement")]
        [InlineData("HexagonalSolid")]
        [InlineData("OctagonalSolid")]
        [InlineData("PolygonObject")]
        [InlineData("RectangularTorus")]
        [InlineData("Sphere")]
        [InlineData("SphericalSegment")]
        [InlineData("TruncatedRectangularPrism")]
        public void ColourChannelsAreWrittenAsFractionsOf255(string kind)
        {
            var body = Make(kind);
            // 51 / 255 = 0.2 and 102 / 255 = 0.4; rounding to nine places absorbs the division
            // error.
            body.SetColor(255, 51, 0, 102);

            var line = Gl(body).Split('\n').Single(l => l.StartsWith("glColor4d("));

            var channels = Numbers(line);
            Assert.Equal(new[] { 1, 0.2, 0, 0.4 }, channels.Select(c => Math.Round(c, 9)));
        }

        [Fact]
        public void CircularHolesReadDiameterAndCentreInvariantly()
        {
            // The three cells are read as diameter, centre X and centre Y, so 1.5 gives a radius
            // of 0.75. Under de-DE, '.' is the group separator, so a culture-dependent parse would
            // misread "1.5" and "2.25".
            var body = new Body { CHoles = Cells(1.5, 2.25, 3) };
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var hole = Assert.Single(body.CircularHoles);
                Assert.Equal(0.75, hole.Radius);
                Assert.Equal(2.25, hole.Position.X);
                Assert.Equal(3, hole.Position.Y);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        // Diameter (radius for the torus) 0.05 gives 8 segments, 5 gives 18, 500 gives 72; the
        // first strip holds a pair per segment plus the closing pair.
        [Theory]
        [InlineData("Cylinder", 0.05, 8)]
        [InlineData("Cylinder", 5, 18)]
        [InlineData("Cylinder", 500, 72)]
        [InlineData("EccentricCircularCone", 0.05, 8)]
        [InlineData("EccentricCircularCone", 5, 18)]
        [InlineData("RectangularTorus", 0.05, 8)]
        [InlineData("RectangularTorus", 5, 18)]
        [InlineData("Sphere", 0.05, 8)]
        [InlineData("Sphere", 5, 18)]
        [InlineData("SphericalSegment", 0.05, 8)]
        [InlineData("SphericalSegment", 5, 18)]
        public void DetailLevelFollowsTheSizeLadder(string kind, double size, int segments)
        {
            var body = Make(kind);
            var value = size.ToString(CultureInfo.InvariantCulture);
            // Both D1 and R1 get the size, so each body finds it in whichever cell it reads. L1
            // and the angles are fixed, so only the size varies between cases.
            body.D1.NumericValue = value;
            body.R1.NumericValue = value;
            body.L1.NumericValue = "1";
            body.A1.NumericValue = "0";
            body.A2.NumericValue = Math.PI.ToString(CultureInfo.InvariantCulture);
            body.A3.NumericValue = "0";

            var gl = Gl(body);
            // Takes the text between the first "glBegin(5)", OpenGL's triangle strip, and the
            // glEnd() that follows it. A body that writes no strip would fail on index 1.
            var firstStrip = gl.Split(new[] { "glBegin(5)" }, StringSplitOptions.None)[1].Split(new[] { "glEnd()" }, StringSplitOptions.None)[0];

            // Each segment gives two vertices, plus the closing pair: a size of 5 gives 18
            // segments and 38 vertices.
            Assert.Equal(2 * (segments + 1), firstStrip.Split('\n').Count(l => l.StartsWith("glVertex3f(")));
        }

        [Fact]
        public void SphereBandsScaleWithTheDetailLevel()
        {
            var sphere = new Sphere();
            sphere.D1.NumericValue = "5";

            var blocks = Blocks(Gl(sphere));

            // 18 segments: 180° / 10 * 18 / 36 = 9 bands, all on the sphere of radius 2.5.
            Assert.Equal(9, blocks.Count);
            Assert.All(blocks.SelectMany(b => b), v => Assert.Equal(2.5, v.Magnitude, 6));
        }

        [Fact]
        public void PolygonObjectAppliesItsSecondAndThirdMatrices()
        {
            var polygon = (PolygonObject)Make("PolygonObject");
            polygon.TransformationMatrix3 = new Matrix4D(0, 0, 0, 0, 0, 5);

            var blocks = Blocks(Gl(polygon));

            // The first outline moves by TransformationMatrix3; the second keeps the identity
            // TransformationMatrix2 a fresh body holds. Three pairs, then the first pair again.
            Assert.Single(blocks);
            Assert.Equal(8, blocks[0].Count);
            // TransformationMatrix3 raises the first outline's (0, 0, 0) to Z = 5, while its
            // partner from the second outline stays at Z = 1.
            AssertNear(new Vector3D(0, 0, 5), blocks[0][0]);
            AssertNear(new Vector3D(0, 0, 1), blocks[0][1]);
            AssertNear(new Vector3D(1, 0, 5), blocks[0][2]);
            AssertNear(new Vector3D(0, 1, 1), blocks[0][5]);
            AssertNear(new Vector3D(0, 0, 5), blocks[0][6]);
            AssertNear(new Vector3D(0, 0, 1), blocks[0][7]);
        }

        [Fact]
        public void PolygonObjectWithTwoPointsWritesNothing()
        {
            var polygon = new PolygonObject { Vertices = Cells(0, 0, 0, 1, 0, 0), Vertices2 = Cells(0, 0, 1, 1, 0, 1) };

            // With only two points per outline nothing is written at all, not even the matrix push
            // and pop.
            Assert.Equal("", Gl(polygon));
        }

        private static double[] Tokens(string command, string name)
        {
            // Splits on single spaces: token 0 is the aspect, token 1 the command name, and the
            // rest are invariant numbers.
            var tokens = command.Split(' ');
            Assert.Equal("3", tokens[0]);
            Assert.Equal(name, tokens[1]);
            return tokens.Skip(2).Select(t => double.Parse(t, CultureInfo.InvariantCulture)).ToArray();
        }

        [Fact]
        public void EccentricCircularConeCommandCarriesTheSpinAngle()
        {
            // The quaternion turns the Z axis onto X, so the cone axis is X; point2 lies off the
            // axis towards -Y, which gives a spin of -90°.
            var s = Math.Sqrt(0.5);
            var command = EccentricCircularCone.SuperSymbolCommand((Aspects)3, 2, 0, new QuaternionD(0, s, 0, s), new Vector3D(1, 2, 3), new Vector3D(11, -3, 3));

            var p = Tokens(command, "PlaceEccentricCircularCone");

            Assert.Equal(13, p.Length);
            Assert.Equal(4, p[2]);
            // A zero radius is written as 0.001.
            Assert.Equal(0.001, p[3]);
            // The 10 matches the X part of point2 − point1 = (10, −5, 0), the run along the cone
            // axis; the last three numbers are point1.
            Assert.Equal(10, p[4]);
            Assert.Equal(-90, p[7]);
            Assert.Equal(new double[] { 1, 2, 3 }, p.Skip(10));
            // Reading the line back restores the aspect from token 0, the length, and point1 as
            // the translation.
            var cone = (EccentricCircularConeShapeDefinition)PrimitivesReader.ReadDefinitions(command).Single();
            Assert.Equal(3, cone.Aspect);
            Assert.Equal(10, cone.Length);
            AssertNear(new Vector3D(1, 2, 3), cone.Translation);
        }

        [Fact]
        public void SphericalSegmentCommandWritesDiameterAndDirectionAngles()
        {
            var command = UnderDecimalCommas(() => SphericalSegment.SuperSymbolCommand((Aspects)3, 2, 5, 10, 20, 30, new Vector3D(-0.6, 0.6, Math.Sqrt(0.28)), new Vector3D(1, 2, 3)));

            var p = Tokens(command, "PlaceSphericalSegment");

            // The direction (−0.6, 0.6, √0.28) has unit length. atan2(0.6, −0.6) gives 135°, and
            // asin(√0.28) ≈ 31.948° is written negated and to three decimals. The values 10, 20,
            // 30 lead the line and the position 1, 2, 3 ends it.
            Assert.Equal(new[] { 10, 20, 30, 4, 5, 0, -31.948, 135, 1, 2, 3 }, p);
        }

        [Fact]
        public void RectangularTorusCommandTakesRadiusAndWidthFromTheSectionEdges()
        {
            // Section square pointsA centred at (10, 0, 0); the four points round the origin.
            var pointsA = new[] { new Vector3D(9, 0, -0.5), new Vector3D(11, 0, -0.5), new Vector3D(11, 0, 0.5), new Vector3D(9, 0, 0.5) };
            var command = RectangularTorus.SuperSymbolCommand((Aspects)3, pointsA, new Vector3D(-1, 0, -1), new Vector3D(1, 0, -1), new Vector3D(1, 0, 1), new Vector3D(-1, 0, 1), new double[] { 0, 0, Math.PI / 2 }, Math.PI);

            var p = Tokens(command, "PlaceRectangularTorus");

            // π is written as 180 degrees. The section spans 2 in X (9 to 11) and 1 in Z, and its
            // middle sits 10 from the origin. The rotation becomes 0, 0, 90 degrees and the
            // translation 10, 0, 0.
            Assert.Equal(new double[] { 180, 2, 1, 10, 0, 0, 90, 10, 0, 0 }, p);
            // The line reads back: degrees to radians, the aspect from token 0.
            var torus = (RectangularTorusShapeDefinition)PrimitivesReader.ReadDefinitions(command).Single();
            Assert.Equal(3, torus.Aspect);
            Assert.Equal(Math.PI, torus.Angle, 9);
            Assert.Equal(10, torus.Radius);
            AssertNear(new Vector3D(0, 0, Math.PI / 2), torus.Rotation);
            AssertNear(new Vector3D(10, 0, 0), torus.Translation);
            // With all four points taken from the section, zero rotation and zero angle, the
            // result starts with "'Element Type" instead of a Place line.
            Assert.StartsWith("'Element Type", RectangularTorus.SuperSymbolCommand((Aspects)3, pointsA, pointsA[0], pointsA[1], pointsA[2], pointsA[3], new double[3], 0));
        }

        [Fact]
        public void PolygonObjectCommandListsBothOutlinesAndFlagsConcaveOnes()
        {
            var square = new[] { new Vector3D(0, 0, 0), new Vector3D(1, 0, 0), new Vector3D(1, 1, 0), new Vector3D(0, 1, 0), new Vector3D(0, 0, 0) };
            var lShape = new[] { new Vector3D(0, 0, 0), new Vector3D(2, 0, 0), new Vector3D(2, 1, 0), new Vector3D(1, 1, 0), new Vector3D(1, 2, 0), new Vector3D(0, 2, 0), new Vector3D(0, 0, 0) };
            var raised = square.Select(v => v + new Vector3D(0, 0, 1)).ToArray();
            var concave = false;

            var p = Tokens(PolygonObject.SuperSymbolCommand((Aspects)3, square, raised, ref concave), "PlacePolygonObject");

            Assert.False(concave);
            // Both closed outlines of five points give 10 × 3 = 30 numbers, so the second
            // outline's first point, (0, 0, 1), starts at number 15.
            Assert.Equal(30, p.Length);
            Assert.Equal(new double[] { 0, 0, 1 }, p.Skip(15).Take(3));
            // The L shape has a reflex corner at (1, 1), which sets the flag.
            PolygonObject.SuperSymbolCommand((Aspects)3, lShape, lShape, ref concave);
            Assert.True(concave);
        }

        [Fact]
        public void RendererWritesCommandsWithRoundedVerticesAndMaterialColour()
        {
            var renderer = new Renderer(1);
            var translation = new Vector3D(1, 2, 3);

            var lines = UnderDecimalCommas(() =>
            {
                renderer.PushMatrix();
                // The angles are in degrees: (0, 0, 90) becomes the Rz(90°) matrix checked below.
                renderer.MultiplyMatrix(new Vector3D(0, 0, 90), ref translation);
                renderer.Color(System.Drawing.Color.FromArgb(255, 51, 0));
                renderer.Begin(Renderer.Triangles);
                renderer.Normal3(0, 0, 1);
                renderer.Vertex3(1.23456, -2, 0.0004);
                renderer.WriteEnd();
                renderer.PopMatrix();
                return renderer.OpenGlBuffer;
            });
            Assert.Equal("glPushMatrix()", lines[0]);
            // Rz(90°) with the translation, written row by row.
            Assert.Equal(new double[] { 0, -1, 0, 1, 1, 0, 0, 2, 0, 0, 1, 3, 0, 0, 0, 1 }, Numbers(lines[1]).Select(v => Math.Round(v, 9) + 0.0));
            // 4608 and 4609 are OpenGL's GL_AMBIENT and GL_DIFFUSE. The colour 255, 51, 0 is
            // written as ambient 1, 0.2, 0, 1 and as diffuse at three quarters of that, 0.75,
            // 0.15, 0, with alpha 1.
            Assert.Equal(new[] { 4608, 1, 0.2, 0, 1 }, Numbers(lines[2]).Skip(1).Select(v => Math.Round(v, 9)));
            Assert.Equal(new[] { 4609, 0.75, 0.15, 0, 1 }, Numbers(lines[3]).Skip(1).Select(v => Math.Round(v, 9)));
            Assert.Equal("glBegin(4)", lines[4]);
            Assert.Equal("glNormal3f(0, 0, 1)", lines[5]);
            // Vertices are rounded to three decimals: 1.23456 becomes 1.235 and 0.0004 becomes 0.
            Assert.Equal(new[] { 1.235, -2, 0 }, Numbers(lines[6]));
            Assert.Equal(new[] { "glEnd()", "glPopMatrix()" }, lines.Skip(7));
        }

        [Theory]
        [InlineData(4, "glBegin(4)", 3)]
        [InlineData(5, "glBegin(6)", 4)]
        [InlineData(3, null, 0)]
        public void ShapeFromALineDrawsAllButTheClosingPoint(int pointCount, string begin, int vertices)
        {
            // Takes the first pointCount corners of a closed square and overwrites the last with
            // the first. So 4 gives a closed triangle, 5 the closed square, and 3 two points plus
            // the return.
            var points = new[] { new Vector3D(0, 0, 0), new Vector3D(1, 0, 0), new Vector3D(1, 1, 0), new Vector3D(0, 1, 0), new Vector3D(0, 0, 0) }.Take(pointCount).ToArray();
            points[pointCount - 1] = points[0];
            var line = "2 PlaceShape " + string.Join(" ", points.Select(p => FormattableString.Invariant($"{p.X} {p.Y} {p.Z}")));

            var lines = UnderDecimalCommas(() => new Shape(line).ToString).Split('\n');

            Assert.Equal("glPushMatrix()", lines.First());
            Assert.Equal("glPopMatrix()", lines.Last());
            // A triangle is drawn as GL_TRIANGLES (4) and four points as a triangle fan (6). Two
            // points draw no block at all but are still wrapped in push and pop.
            Assert.Equal(begin, lines.FirstOrDefault(l => l.StartsWith("glBegin")));
            Assert.Equal(vertices, lines.Count(l => l.StartsWith("glVertex3f")));
        }

        [Fact]
        public void ShapeCommandReadsBackIntoAShape()
        {
            var points = new[] { new Vector3D(0, 0, 0), new Vector3D(1.5, 0, 0), new Vector3D(0, 2, 0), new Vector3D(0, 0, 0) };

            var written = UnderDecimalCommas(() => new Shape((Aspects)2, points, new Color32(10, 20, 30, 255)).ToString);
            var lines = UnderDecimalCommas(() => new Shape(written).ToString).Split('\n');

            // The written text is a colour comment with 255, 10, 20 and 30 run together, then
            // aspect 2 and every point, the closing one included, in invariant form.
            Assert.Equal("'Color: 255102030" + Environment.NewLine + "2 PlaceShape 0 0 0 1.5 0 0 0 2 0 0 0 0", written);
            // Reading it back draws three vertices; the closing point is dropped.
            Assert.Equal(new[] { "glVertex3f(0,0,0)", "glVertex3f(1.5,0,0)", "glVertex3f(0,2,0)" }, lines.Where(l => l.StartsWith("glVertex3f")));
        }

        private static IList<Vector3D> Generate(ShapeDefinition definition, out IList<int> triangles)
        {
            // Exactly one generator must claim the definition's shape type; Single throws if there
            // are none or several.
            var generator = new IShapeGenerator[] { new Geometry.Solids.Generation.Cylinder(), new Geometry.Solids.Generation.ExtrudedSolid(), new Geometry.Solids.Generation.Torus() }
                .Single(g => g.SupportedShapes.Contains(definition.ShapeType));
            IList<Vector3D> vertices = null;
            triangles = null;
            // Both lists go in as null and the generator fills them through ref.
            generator.GenerateMeshData(definition, ref vertices, ref triangles);
            return vertices;
        }

        // How many triangles use each undirected edge.
        private static Dictionary<(int, int), int> EdgeUse(IList<int> triangles)
        {
            var use = new Dictionary<(int, int), int>();
            for (var t = 0; t < triangles.Count; t += 3)
                for (var k = 0; k < 3; k++)
                {
                    // Each edge is keyed with the smaller index first, so both directions count
                    // together. On a closed surface whose triangles share edges in pairs, every
                    // edge is used twice.
                    var a = triangles[t + k];
                    var b = triangles[t + (k + 1) % 3];
                    var key = (Math.Min(a, b), Math.Max(a, b));
                    use[key] = use.TryGetValue(key, out var n) ? n + 1 : 1;
                }
            return use;
        }

        [Fact]
        public void CylinderGeneratorBuildsAClosedPlacedPrism()
        {
            var definition = new CylinderShapeDefinition(1, 2, 10, new Vector3D(0, 0, Math.PI / 2), new Vector3D(1, 2, 3));

            var vertices = Generate(definition, out var triangles);

            // The 26 vertices are the two axis ends plus 12 rim points at each end. The 48
            // triangles are 12 per cap plus 24 on the side.
            Assert.Equal(26, vertices.Count);
            Assert.Equal(48 * 3, triangles.Count);
            Assert.All(EdgeUse(triangles).Values, n => Assert.Equal(2, n));
            // The local X axis turns onto Y, then the translation is added.
            AssertNear(new Vector3D(1, 2, 3), vertices[0]);
            AssertNear(new Vector3D(1, 12, 3), vertices[1]);
            Assert.All(vertices.Skip(2), v => Assert.Equal(1, new Vector3D(v.X - 1, 0, v.Z - 3).Magnitude, 9));
            // Every face points outwards: the signed volume is the prism's 3 * 10.
            var volume = 0.0;
            // Each triangle adds the triple product of its corners over 6. A 12-sided section of
            // circumradius 1 has area 12 / 2 × sin 30° = 3, hence 30 for length 10 and not π × 10.
            for (var t = 0; t < triangles.Count; t += 3)
                volume += Vector3D.Dot(vertices[triangles[t]], vertices[triangles[t + 1]] * vertices[triangles[t + 2]]) / 6;
            Assert.Equal(30, volume, 9);
        }

        [Fact]
        public void ExtrudedSolidGeneratorJoinsEveryProfileEdge()
        {
            var square = new List<Vector2D> { new Vector2D(0, 0), new Vector2D(1, 0), new Vector2D(1, 1), new Vector2D(0, 1) };
            var definition = new ExtrudedSolidShapeDefinition(1, 1, 5, square, Vector3D.Zero, Vector3D.Zero);

            var vertices = Generate(definition, out var triangles);

            // Four side quads; the wall closes round the profile, the open ends are used once.
            Assert.Equal(8, vertices.Count);
            Assert.Equal(4 * 6, triangles.Count);
            var use = EdgeUse(triangles);
            for (var k = 0; k < 4; k++)
            {
                // Profile point k sits at index 2k on one end and 2k + 1 on the other. The edge
                // between them is shared by two neighbouring quads, while (2k, 2k + 2 mod 8) on an
                // open end is used once; for k = 3 that edge is (0, 6).
                Assert.Equal(2, use[(2 * k, 2 * k + 1)]);
                Assert.Equal(1, use[(Math.Min(2 * k, (2 * k + 2) % 8), Math.Max(2 * k, (2 * k + 2) % 8))]);
            }
        }

        [Fact]
        public void TorusGeneratorSweepsRingsAroundTheBendCentre()
        {
            var definition = new TorusShapeDefinition(1, Math.PI / 2, 2, 1, 10, Vector3D.Zero, Vector3D.Zero);

            var vertices = Generate(definition, out var triangles);

            // A quarter bend takes 3 steps: 4 rings of 12 after the two centre-line ends.
            Assert.Equal(2 + 4 * 12, vertices.Count);
            // 3 steps × 12 around × 2 triangles × 3 indices gives 216.
            Assert.Equal(3 * 12 * 2 * 3, triangles.Count);
            // The centre line ends at (10, 10, 0) after the quarter turn about (0, 10).
            AssertNear(new Vector3D(10, 10, 0), vertices[1]);
            // Each ring point lies 1 from the circle of radius 10 about (0, 10) in the XY plane,
            // so the tube radius is 1.
            Assert.All(vertices.Skip(2), v => Assert.Equal(1, new Vector3D(new Vector3D(v.X, v.Y - 10, 0).Magnitude - 10, 0, v.Z).Magnitude, 9));
            // The open end rings leave edges used only once; the range only rules out an edge
            // shared by more than two triangles.
            Assert.All(EdgeUse(triangles).Values, n => Assert.InRange(n, 1, 2));
        }
    }
}
