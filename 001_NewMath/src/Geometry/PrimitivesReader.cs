/*
 * Turns a line-based command text into shape definitions and, through Read, into meshes.
 * ReadDefinitions walks one shared enumerator over the lines. Most lines are a material ID, a
 * command word and space-separated numbers that become one definition. PlacePly, PlaceUnion and
 * PlaceExtrudedText pull further lines off the same enumerator, so those lines are never parsed as
 * commands of their own. A line that throws while parsing, or whose command is unknown, yields
 * nothing, and reading goes on with the next line. Both Read and ReadDefinitions are lazy
 * iterators, so parsing happens only as the caller enumerates, and again on each new enumeration.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using NewMath;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using NewMath.Geometry.Solids.Detection;
using Color = UnityEngine.Color;

namespace NewMath.Geometry
{
    public static class PrimitivesReader
    {
        /// <summary>
        /// Uses the invariant culture so a '.' decimal separator parses the same regardless of the
        /// machine's locale; a malformed token throws, and the per-line catch in ReadDefinitions
        /// turns that into a skipped line.
        /// </summary>
        public static float FloatParse(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
        /// <summary>
        /// Yields a mesh for each parsed definition whose SupportsMeshGeneration is true and drops
        /// the others without a mesh.
        /// </summary>
        public static IEnumerable<PseudoMesh> Read(string input, double clashDistance, int level, bool showCaps)
        {
            foreach (var def in ReadDefinitions(input))
            {
                if (def.SupportsMeshGeneration)
                {
                    // level is passed on unchanged, and each mesh is built only when the caller
                    // advances the sequence.
                    yield return def.GetMesh(level);
                }
            }
        }

        public static IEnumerable<ShapeDefinition> ReadDefinitions(string input)
        {
            // Splitting on both '\r' and '\n' with RemoveEmptyEntries leaves no empty record
            // between the two characters of a CRLF ending and drops blank lines, so they never
            // count as PLY data lines; lines of only spaces are kept and match no command.
            return ReadDefinitions(input.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
        }

        public static IEnumerable<ShapeDefinition> ReadDefinitions(IEnumerable<string> input)
        {
            // Buffer for the lines of a PLY block. It lives outside the loop, is used only by the
            // PlacePly case, and is cleared only once a block completes.
            List<string> lines = new List<string>();
            // One enumerator drives the whole read: multi-line commands advance it themselves, and
            // the outer while resumes on the line after whatever they consumed.
            using (IEnumerator<string> enumerator = input.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    string line = enumerator.Current;
                    // Set by the matching case and yielded after the try, because C# does not
                    // allow yield return inside a try block that has a catch clause; a line that
                    // matches no case leaves it null.
                    ShapeDefinition objectToMega = null;
                    try
                    {
                        // Token 0 is the material ID and token 1 the command word; splitting on
                        // single spaces means doubled or trailing spaces produce empty tokens that
                        // shift or extend the positions read below.
                        string[] tokens = line.Split(' ');
                        // A line with a single token has no command word and yields nothing.
                        if (tokens.Length > 1)
                        {
                            // Unknown command words match no case and leave objectToMega null, so
                            // the line is skipped without an error. The fixed parameters of most
                            // Place commands end with a rotation triple, each value run through
                            // Helper.ToRad, followed by a position triple read as plain numbers.
                            switch (tokens[1])
                            {
                                case "SetTexture":
                                    {
                                        int materialID = Helper.ToInt(tokens[0]);
                                        var imagePath = tokens[2];
                                        TextureShapeDefinition.TextureProjectionType projectionType = TextureShapeDefinition.TextureProjectionType.Uv;
                                        // A SetTexture line with exactly three tokens keeps the Uv
                                        // default; a fourth token is handed to
                                        // ParseProjectionType.
                                        if (tokens.Length >= 4)
                                        {
                                            projectionType = TextureShapeDefinition.ParseProjectionType(tokens[3]);
                                        }

                                        var projectionAngle = Vector3D.Zero;
                                        var projectionOffset = Vector3D.Zero;
                                        // Only cube and spherical projections read an angle
                                        // triple (tokens 4-6) and an offset (tokens 7-9). Other
                                        // types keep zero vectors and ignore any extra tokens.
                                        if (projectionType == TextureShapeDefinition.TextureProjectionType.Cube || projectionType == TextureShapeDefinition.TextureProjectionType.Spherical)
                                        {
                                            // A Cube or Spherical line shorter than ten tokens
                                            // throws here, and the whole texture command is
                                            // dropped.
                                            projectionAngle = new Vector3D(Helper.ToRad(Helper.ToDouble(tokens[4])), Helper.ToRad(Helper.ToDouble(tokens[5])), Helper.ToRad(Helper.ToDouble(tokens[6])));
                                            projectionOffset = new Vector3D(Helper.ToDouble(tokens[7]), Helper.ToDouble(tokens[8]), Helper.ToDouble(tokens[9]));
                                        }

                                        objectToMega = new TextureShapeDefinition(materialID, imagePath, projectionType, projectionAngle, projectionOffset);
                                        break;
                                    }

                                case "ClearTexture":
                                    {
                                        // ClearTexture and ResetMaterial use only the ID and the
                                        // command word; any tokens after them are ignored.
                                        int materialID = Helper.ToInt(tokens[0]);
                                        objectToMega = new ClearTextureShapeDefinition(materialID);
                                        break;
                                    }

                                case "SetMaterial":
                                    {
                                        int materialID = Helper.ToInt(tokens[0]);
                                        // The material name is token 2 taken as is; tokens after
                                        // it are ignored.
                                        var materialName = tokens[2];
                                        objectToMega = new MaterialShapeDefinition(materialID, materialName);
                                        break;
                                    }

                                case "ResetMaterial":
                                    {
                                        int materialID = Helper.ToInt(tokens[0]);
                                        objectToMega = new ResetMaterialShapeDefinition(materialID);
                                        break;
                                    }

                                case "SetDiffuseColor":
                                    {
                                        int materialID = Helper.ToInt(tokens[0]);
                                        float red = FloatParse(tokens[2]);
                                        float green = FloatParse(tokens[3]);
                                        float blue = FloatParse(tokens[4]);
                                        float alpha = FloatParse(tokens[5]);
                                        // Color resolves to UnityEngine.Color through the alias,
                                        // since System.Drawing, which also has a Color type, is
                                        // imported too; the four channels go in without any range
                                        // check.
                                        objectToMega = new ColorShapeDefinition(materialID, new Color(red, green, blue, alpha));
                                        break;
                                    }

                                case "PlaceBox":
                                    {
                                        // Needs eleven tokens: dimensions at 2-4, rotation at 5-7
                                        // and position at 8-10; a shorter line throws and is
                                        // skipped.
                                        int materialID = Helper.ToInt(tokens[0]);
                                        double width = Helper.ToDouble(tokens[2]);
                                        double length = Helper.ToDouble(tokens[3]);
                                        double height = Helper.ToDouble(tokens[4]);
                                        Vector3D rotation = new Vector3D(Helper.ToRad(Helper.ToDouble(tokens[5])), Helper.ToRad(Helper.ToDouble(tokens[6])), Helper.ToRad(Helper.ToDouble(tokens[7])));
                                        Vector3D position = new Vector3D(Helper.ToDouble(tokens[8]), Helper.ToDouble(tokens[9]), Helper.ToDouble(tokens[10]));
                                        objectToMega = new BoxShapeDefinition(materialID, width, length, height, rotation, position);
                                        break;
                                    }

                                case "PlaceCone":
                                    {
                                        // Same eleven-token layout as the box, with the two
                                        // semi-axes at 2-3 and height at 4.
                                        int materialID = Helper.ToInt(tokens[0]);
                                        double upperSemiAxis = Helper.ToDouble(tokens[2]);
                                        double lowerSemiAxis = Helper.ToDouble(tokens[3]);
                                        double height = Helper.ToDouble(tokens[4]);
                                        Vector3D rotation = new Vector3D(Helper.ToRad(Helper.ToDouble(tokens[5])), Helper.ToRad(Helper.ToDouble(tokens[6])), Helper.ToRad(Helper.ToDouble(tokens[7])));
                                        Vector3D position = new Vector3D(Helper.ToDouble(tokens[8]), Helper.ToDouble(tokens[9]), Helper.ToDouble(tokens[10]));
                                        objectToMega = new ConeShapeDefinition(materialID, upperSemiAxis, lowerSemiAxis, height, rotation, position);
                                        break;
                                    }

                                case "PlaceCylinder":
                                    {
                                        int materialID = Helper.ToInt(tokens[0]);
                                        // One dimension fewer than box and cone, so rotation and
                                        // position start one token earlier, at 4 and 7, and ten
                                        // tokens suffice.
                                        double radius = Helper.ToDouble(tokens[2]);
                                        double height = Helper.ToDouble(tokens[3]);
                                        Vector3D rotation = new Vector3D(Helper.ToRad(Helper.ToDouble(tokens[4])), Helper.ToRad(Helper.ToDouble(tokens[5])), Helper.ToRad(Helper.ToDouble(tokens[6])));
                                        Vector3D position = new Vector3D(Helper.ToDouble(tokens[7]), Helper.ToDouble(tokens[8]), Helper.ToDouble(tokens[9]));
                                        objectToMega = new CylinderShapeDefinition(materialID, radius, height, rotation, position);
                                        break;
                                    }

                                case "PlaceEccentricCircularCone":
                                    {
                                        // Seventeen or more tokens select the long form, which
                                        // reads seven plain numbers at tokens 4-10. Shorter lines
                                        // use the fifteen-token form, which passes 1 and 1 in
                                        // place of the long form's tokens 6 and 7, so its tokens
                                        // 6-14 line up with tokens 8-16 of the long form.
                                        if (tokens.Length >= 17)
                                        {
                                            objectToMega = new EccentricCircularConeShapeDefinition(Helper.ToInt(tokens[0]), Helper.ToRad(Helper.ToDouble(tokens[2])), Helper.ToRad(Helper.ToDouble(tokens[3])), Helper.ToDouble(tokens[4]), Helper.ToDouble(tokens[5]), Helper.ToDouble(tokens[6]), Helper.ToDouble(tokens[7]), Helper.ToDouble(tokens[8]), Helper.ToDouble(tokens[9]), Helper.ToDouble(tokens[10]), new Vector3D(Helper.ToRad(Helper.ToDouble(tokens[11])), Helper.ToRad(Helper.ToDouble(tokens[12])), Helper.ToRad(Helper.ToDouble(tokens[13]))), new Vector3D(Helper.ToDouble(tokens[14]), Helper.ToDouble(tokens[15]), Helper.ToDouble(tokens[16])));
                                        }
                                        else
                                        {
                                            objectToMega = new EccentricCircularConeShapeDefinition(Helper.ToInt(tokens[0]), Helper.ToRad(Helper.ToDouble(tokens[2])), Helper.ToRad(Helper.ToDouble(tokens[3])), Helper.ToDouble(tokens[4]), Helper.ToDouble(tokens[5]), 1, 1, Helper.ToDouble(tokens[6]), Helper.ToDouble(tokens[7]), Helper.ToDouble(tokens[8]), new Vector3D(Helper.ToRad(Helper.ToDouble(tokens[9])), Helper.ToRad(Helper.ToDouble(tokens[10])), Helper.ToRad(Helper.ToDouble(tokens[11]))), new Vector3D(Helper.ToDouble(tokens[12]), Helper.ToDouble(tokens[13]), Helper.ToDouble(tokens[14])));
                                        }

                                        break;
                                    }

                                case "PlaceEccentricRectangularPrism":
                                    {
                                        // Same seventeen-token layout as the long eccentric cone
                                        // form, with no shorter variant.
                                        objectToMega = new EccentricRectangularPrismShapeDefinition(Helper.ToInt(tokens[0]), Helper.ToRad(Helper.ToDouble(tokens[2])), Helper.ToRad(Helper.ToDouble(tokens[3])), Helper.ToDouble(tokens[4]), Helper.ToDouble(tokens[5]), Helper.ToDouble(tokens[6]), Helper.ToDouble(tokens[7]), Helper.ToDouble(tokens[8]), Helper.ToDouble(tokens[9]), Helper.ToDouble(tokens[10]), new Vector3D(Helper.ToRad(Helper.ToDouble(tokens[11])), Helper.ToRad(Helper.ToDouble(tokens[12])), Helper.ToRad(Helper.ToDouble(tokens[13]))), new Vector3D(Helper.ToDouble(tokens[14]), Helper.ToDouble(tokens[15]), Helper.ToDouble(tokens[16])));
                                        break;
                                    }

                                case "PlaceEccentricTransitionElement":
                                    {
                                        // Sixteen tokens: two angles at 2-3, six plain numbers at
                                        // 4-9, then rotation at 10-12 and position at 13-15.
                                        objectToMega = new EccentricTransitionElementShapeDefinition(Helper.ToInt(tokens[0]), Helper.ToRad(Helper.ToDouble(tokens[2])), Helper.ToRad(Helper.ToDouble(tokens[3])), Helper.ToDouble(tokens[4]), Helper.ToDouble(tokens[5]), Helper.ToDouble(tokens[6]), Helper.ToDouble(tokens[7]), Helper.ToDouble(tokens[8]), Helper.ToDouble(tokens[9]), new Vector3D(Helper.ToRad(Helper.ToDouble(tokens[10])), Helper.ToRad(Helper.ToDouble(tokens[11])), Helper.ToRad(Helper.ToDouble(tokens[12]))), new Vector3D(Helper.ToDouble(tokens[13]), Helper.ToDouble(tokens[14]), Helper.ToDouble(tokens[15])));
                                        break;
                                    }

                                case "PlaceExtrudedSolid":
                                    {
                                        List<Vector2D> profile = new List<Vector2D>();
                                        // Profile pairs start after the fixed tokens 0-9; integer
                                        // division drops an unpaired last token, so 15 tokens give
                                        // (15 - 10) / 2 = 2 points from tokens 10-13, and token 14
                                        // is ignored.
                                        for (var i = 0; i < (tokens.Length - 10) / 2; i++)
                                        {
                                            profile.Add(new Vector2D(Helper.ToDouble(tokens[10 + i * 2]), Helper.ToDouble(tokens[10 + i * 2 + 1])));
                                        }

                                        // tokens[2] is read as an integer and tokens[3] as a
                                        // double; rotation and position come from 4-9, before the
                                        // profile tokens that follow them.
                                        objectToMega = new ExtrudedSolidShapeDefinition(Helper.ToInt(tokens[0]), Helper.ToInt(tokens[2]), Helper.ToDouble(tokens[3]), profile, new Vector3D(Helper.ToRad(Helper.ToDouble(tokens[4])), Helper.ToRad(Helper.ToDouble(tokens[5])), Helper.ToRad(Helper.ToDouble(tokens[6]))), new Vector3D(Helper.ToDouble(tokens[7]), Helper.ToDouble(tokens[8]), Helper.ToDouble(tokens[9])));
                                        break;
                                    }

                                case "PlaceLine":
                                    {
                                        var points = new List<Vector3D>();
                                        // Points follow rotation (2-4) and position (5-7) in
                                        // triples from token 8, so 15 tokens give (15 - 8) / 3 = 2
                                        // points from tokens 8-13, and token 14 is ignored.
                                        for (var i = 0; i < (tokens.Length - 8) / 3; i++)
                                            points.Add(new Vector3D(Helper.ToDouble(tokens[8 + i * 3]), Helper.ToDouble(tokens[8 + i * 3 + 1]), Helper.ToDouble(tokens[8 + i * 3 + 2])));
                                        objectToMega = new LineShapeDefinition(Helper.ToInt(tokens[0]), points, new Vector3D(Helper.ToRad(Helper.ToDouble(tokens[2])), Helper.ToRad(Helper.ToDouble(tokens[3])), Helper.ToRad(Helper.ToDouble(tokens[4]))), new Vector3D(Helper.ToDouble(tokens[5]), Helper.ToDouble(tokens[6]), Helper.ToDouble(tokens[7])));
                                        break;
                                    }

                                case "PlaceDetectionCircles":
                                    {
                                        List<Circle3D> circles = new List<Circle3D>();
                                        // Records are six tokens wide and counted from index 2
                                        // with integer division.
                                        for (int i = 0; i < (tokens.Length - 2) / 6; i++)
                                        {
                                            double radius = Helper.ToDouble(tokens[2 + i * 6]);
                                            // The first rotation angle of each circle is fixed at
                                            // zero; only the second and third angles are read,
                                            // from record offsets 1 and 2. For example, 14 tokens
                                            // give (14 - 2) / 6 = 2 circles from tokens 2-13.
                                            Vector3D rotation = new Vector3D(0, Helper.ToRad(Helper.ToDouble(tokens[2 + i * 6 + 1])), Helper.ToRad(Helper.ToDouble(tokens[2 + i * 6 + 2])));
                                            Vector3D position = new Vector3D(Helper.ToDouble(tokens[2 + i * 6 + 3]), Helper.ToDouble(tokens[2 + i * 6 + 4]), Helper.ToDouble(tokens[2 + i * 6 + 5]));
                                            circles.Add(new Circle3D(radius, rotation, position));
                                        }

                                        objectToMega = new DetectionCirclesShapeDefinition(Helper.ToInt(tokens[0]), circles);
                                        break;
                                    }

                                case "PlacePolygonObject":
                                    {
                                        // The first n points from token 2 form the first outline,
                                        // the next n the second, as CommandString writes them.
                                        int n = (tokens.Length - 2) / 6;
                                        List<Vector3D> vertices1 = new List<Vector3D>();
                                        List<Vector3D> vertices2 = new List<Vector3D>();
                                        for (int i = 0; i < n; i++)
                                        {
                                            // With 20 tokens, n is (20 - 2) / 6 = 3: the first
                                            // outline reads tokens 2-10 and the second tokens
                                            // 11-19, so both outlines get the same point count.
                                            vertices1.Add(new Vector3D(Helper.ToDouble(tokens[2 + i * 3]), Helper.ToDouble(tokens[3 + i * 3]), Helper.ToDouble(tokens[4 + i * 3])));
                                            vertices2.Add(new Vector3D(Helper.ToDouble(tokens[2 + 3 * n + i * 3]), Helper.ToDouble(tokens[3 + 3 * n + i * 3]), Helper.ToDouble(tokens[4 + 3 * n + i * 3])));
                                        }

                                        objectToMega = new PolygonObjectShapeDefinition(Helper.ToInt(tokens[0]), vertices1, vertices2);
                                        break;
                                    }

                                case "PlaceHexagonalSolid":
                                    {
                                        // Two numbers at 2-3, then rotation at 4-6 and position at
                                        // 7-9; the octagonal case below reads the same ten-token
                                        // layout.
                                        objectToMega = new HexagonalSolidShapeDefinition(Helper.ToInt(tokens[0]), Helper.ToDouble(tokens[2]), Helper.ToDouble(tokens[3]), new Vector3D(Helper.ToRad(Helper.ToDouble(tokens[4])), Helper.ToRad(Helper.ToDouble(tokens[5])), Helper.ToRad(Helper.ToDouble(tokens[6]))), new Vector3D(Helper.ToDouble(tokens[7]), Helper.ToDouble(tokens[8]), Helper.ToDouble(tokens[9])));
                                        break;
                                    }

                                case "PlaceOctagonalSolid":
                                    {
                                        objectToMega = new OctagonalSolidShapeDefinition(Helper.ToInt(tokens[0]), Helper.ToDouble(tokens[2]), Helper.ToDouble(tokens[3]), new Vector3D(Helper.ToRad(Helper.ToDouble(tokens[4])), Helper.ToRad(Helper.ToDouble(tokens[5])), Helper.ToRad(Helper.ToDouble(tokens[6]))), new Vector3D(Helper.ToDouble(tokens[7]), Helper.ToDouble(tokens[8]), Helper.ToDouble(tokens[9])));
                                        break;
                                    }

                                case "PlaceRectangularTorus":
                                    {
                                        // Token 2 is an angle run through Helper.ToRad, followed
                                        // by three plain numbers; twelve tokens in all.
                                        objectToMega = new RectangularTorusShapeDefinition(Helper.ToInt(tokens[0]), Helper.ToRad(Helper.ToDouble(tokens[2])), Helper.ToDouble(tokens[3]), Helper.ToDouble(tokens[4]), Helper.ToDouble(tokens[5]), new Vector3D(Helper.ToRad(Helper.ToDouble(tokens[6])), Helper.ToRad(Helper.ToDouble(tokens[7])), Helper.ToRad(Helper.ToDouble(tokens[8]))), new Vector3D(Helper.ToDouble(tokens[9]), Helper.ToDouble(tokens[10]), Helper.ToDouble(tokens[11])));
                                        break;
                                    }

                                case "PlaceRotationalSolid":
                                    {
                                        List<Vector2D> profile = new List<Vector2D>();
                                        // Profile pairs are read from token 10 to the end; an odd
                                        // number of trailing tokens makes tokens[i + 1] run past
                                        // the array, the throw is caught, and the whole line is
                                        // skipped.
                                        for (int i = 10; i < tokens.Length; i += 2)
                                        {
                                            profile.Add(new Vector2D(Helper.ToDouble(tokens[i]), Helper.ToDouble(tokens[i + 1])));
                                        }

                                        // The constructor receives tokens[3] as an integer before
                                        // tokens[2], which goes in as an angle.
                                        objectToMega = new RotationalSolidShapeDefinition(Helper.ToInt(tokens[0]), Helper.ToInt(tokens[3]), Helper.ToRad(Helper.ToDouble(tokens[2])), profile, new Vector3D(Helper.ToRad(Helper.ToDouble(tokens[4])), Helper.ToRad(Helper.ToDouble(tokens[5])), Helper.ToRad(Helper.ToDouble(tokens[6]))), new Vector3D(Helper.ToDouble(tokens[7]), Helper.ToDouble(tokens[8]), Helper.ToDouble(tokens[9])));
                                        break;
                                    }

                                case "PlaceSphere":
                                    {
                                        // Nine tokens: one number at 2, rotation at 3-5 and
                                        // position at 6-8.
                                        objectToMega = new SphereShapeDefinition(Helper.ToInt(tokens[0]), Helper.ToDouble(tokens[2]), new Vector3D(Helper.ToRad(Helper.ToDouble(tokens[3])), Helper.ToRad(Helper.ToDouble(tokens[4])), Helper.ToRad(Helper.ToDouble(tokens[5]))), new Vector3D(Helper.ToDouble(tokens[6]), Helper.ToDouble(tokens[7]), Helper.ToDouble(tokens[8])));
                                        break;
                                    }

                                case "PlaceSphericalSegment":
                                    {
                                        // Three angles at 2-4 and two plain numbers at 5-6;
                                        // thirteen tokens in all.
                                        objectToMega = new SphericalSegmentShapeDefinition(Helper.ToInt(tokens[0]), Helper.ToRad(Helper.ToDouble(tokens[2])), Helper.ToRad(Helper.ToDouble(tokens[3])), Helper.ToRad(Helper.ToDouble(tokens[4])), Helper.ToDouble(tokens[5]), Helper.ToDouble(tokens[6]), new Vector3D(Helper.ToRad(Helper.ToDouble(tokens[7])), Helper.ToRad(Helper.ToDouble(tokens[8])), Helper.ToRad(Helper.ToDouble(tokens[9]))), new Vector3D(Helper.ToDouble(tokens[10]), Helper.ToDouble(tokens[11]), Helper.ToDouble(tokens[12])));
                                        break;
                                    }

                                case "PlaceTorus":
                                    {
                                        // Eleven tokens form the short layout, which passes 1 as
                                        // the constructor's third numeric argument. The long
                                        // layout reads tokens[4] there, shifting everything after
                                        // it one token to the right.
                                        if (tokens.Length <= 11)
                                        {
                                            objectToMega = new TorusShapeDefinition(Helper.ToInt(tokens[0]), Helper.ToRad(Helper.ToDouble(tokens[2])), Helper.ToDouble(tokens[3]), 1, Helper.ToDouble(tokens[4]), new Vector3D(Helper.ToRad(Helper.ToDouble(tokens[5])), Helper.ToRad(Helper.ToDouble(tokens[6])), Helper.ToRad(Helper.ToDouble(tokens[7]))), new Vector3D(Helper.ToDouble(tokens[8]), Helper.ToDouble(tokens[9]), Helper.ToDouble(tokens[10])));
                                        }
                                        else
                                        {
                                            // An empty token 11 comes from a trailing space on a
                                            // short-form line: the ID, PlaceTorus, nine values and
                                            // one space split into twelve tokens, so this branch
                                            // treats the line as the eleven-token form.
                                            if (tokens[11] == "")
                                            {
                                                objectToMega = new TorusShapeDefinition(Helper.ToInt(tokens[0]), Helper.ToRad(Helper.ToDouble(tokens[2])), Helper.ToDouble(tokens[3]), 1, Helper.ToDouble(tokens[4]), new Vector3D(Helper.ToRad(Helper.ToDouble(tokens[5])), Helper.ToRad(Helper.ToDouble(tokens[6])), Helper.ToRad(Helper.ToDouble(tokens[7]))), new Vector3D(Helper.ToDouble(tokens[8]), Helper.ToDouble(tokens[9]), Helper.ToDouble(tokens[10])));
                                            }
                                            else
                                            {
                                                objectToMega = new TorusShapeDefinition(Helper.ToInt(tokens[0]), Helper.ToRad(Helper.ToDouble(tokens[2])), Helper.ToDouble(tokens[3]), Helper.ToDouble(tokens[4]), Helper.ToDouble(tokens[5]), new Vector3D(Helper.ToRad(Helper.ToDouble(tokens[6])), Helper.ToRad(Helper.ToDouble(tokens[7])), Helper.ToRad(Helper.ToDouble(tokens[8]))), new Vector3D(Helper.ToDouble(tokens[9]), Helper.ToDouble(tokens[10]), Helper.ToDouble(tokens[11])));
                                            }
                                        }

                                        break;
                                    }

                                case "PlaceTransitionElement":
                                    {
                                        // Four plain numbers at 2-5, then rotation at 6-8 and
                                        // position at 9-11; twelve tokens in all.
                                        objectToMega = new TransitionElementShapeDefinition(Helper.ToInt(tokens[0]), Helper.ToDouble(tokens[2]), Helper.ToDouble(tokens[3]), Helper.ToDouble(tokens[4]), Helper.ToDouble(tokens[5]), new Vector3D(Helper.ToRad(Helper.ToDouble(tokens[6])), Helper.ToRad(Helper.ToDouble(tokens[7])), Helper.ToRad(Helper.ToDouble(tokens[8]))), new Vector3D(Helper.ToDouble(tokens[9]), Helper.ToDouble(tokens[10]), Helper.ToDouble(tokens[11])));
                                        break;
                                    }

                                case "PlaceTriangularSolid":
                                    {
                                        // Three numbers at 2-4, then rotation at 5-7 and position
                                        // at 8-10.
                                        objectToMega = new TriangularSolidShapeDefinition(Helper.ToInt(tokens[0]), Helper.ToDouble(tokens[2]), Helper.ToDouble(tokens[3]), Helper.ToDouble(tokens[4]), new Vector3D(Helper.ToRad(Helper.ToDouble(tokens[5])), Helper.ToRad(Helper.ToDouble(tokens[6])), Helper.ToRad(Helper.ToDouble(tokens[7]))), new Vector3D(Helper.ToDouble(tokens[8]), Helper.ToDouble(tokens[9]), Helper.ToDouble(tokens[10])));
                                        break;
                                    }

                                case "PlaceTruncatedRectangularPrism":
                                    {
                                        // Five plain numbers at 2-6; thirteen tokens in all.
                                        objectToMega = new TruncatedRectangularPrismShapeDefinition(Helper.ToInt(tokens[0]), Helper.ToDouble(tokens[2]), Helper.ToDouble(tokens[3]), Helper.ToDouble(tokens[4]), Helper.ToDouble(tokens[5]), Helper.ToDouble(tokens[6]), new Vector3D(Helper.ToRad(Helper.ToDouble(tokens[7])), Helper.ToRad(Helper.ToDouble(tokens[8])), Helper.ToRad(Helper.ToDouble(tokens[9]))), new Vector3D(Helper.ToDouble(tokens[10]), Helper.ToDouble(tokens[11]), Helper.ToDouble(tokens[12])));
                                        break;
                                    }

                                case "PlaceExtrudedText":
                                    {
                                        // Takes the whole next line, spaces included, as the
                                        // texture file and consumes it, so the outer loop resumes
                                        // after that line.
                                        enumerator.MoveNext();
                                        var textureFile = enumerator.Current;
                                        objectToMega = new ExtrudedTextShapeDefinition(Helper.ToInt(tokens[0]), textureFile, Helper.ToDouble(tokens[2]), Helper.ToDouble(tokens[3]), new Vector3D(Helper.ToRad(Helper.ToDouble(tokens[4])), Helper.ToRad(Helper.ToDouble(tokens[5])), Helper.ToRad(Helper.ToDouble(tokens[6]))), new Vector3D(Helper.ToDouble(tokens[7]), Helper.ToDouble(tokens[8]), Helper.ToDouble(tokens[9])));
                                        break;
                                    }

                                case "PlacePly":
                                    {
                                        // Example header: 'element vertex 8' and 'element face 6'
                                        // give an elementCount of 14, so the block ends after 14
                                        // data lines. Element kinds other than vertex, face and
                                        // edge add nothing.
                                        int elementCount = 0;
                                        bool headerEnded = false;
                                        int dataLineCount = 0;

                                        // Every line after the PlacePly command, header and data
                                        // alike, goes into the buffer until the block is complete;
                                        // if the input ends first, no definition is produced.
                                        while (enumerator.MoveNext())
                                        {
                                            var plyLine = enumerator.Current;
                                            lines.Add(plyLine);
                                            if (!headerEnded)
                                            {
                                                var plyTokens = plyLine.Split(' ');
                                                // Token 2 of each matching element line is its
                                                // count, and the three kinds are summed.
                                                if (plyLine.StartsWith("element vertex "))
                                                {
                                                    elementCount += Helper.ToInt(plyTokens[2]);
                                                }

                                                if (plyLine.StartsWith("element face "))
                                                {
                                                    elementCount += Helper.ToInt(plyTokens[2]);
                                                }

                                                if (plyLine.StartsWith("element edge "))
                                                {
                                                    elementCount += Helper.ToInt(plyTokens[2]);
                                                }

                                                // The end_header check runs before the counting
                                                // branch below. The end_header line is therefore
                                                // counted as the first line, which is why the block
                                                // closes at elementCount + 1; in the example
                                                // above, that is the 15th counted line.
                                                if (plyLine.StartsWith("end_header"))
                                                {
                                                    headerEnded = true;
                                                }
                                            }

                                            if (headerEnded)
                                            {
                                                dataLineCount++;
                                                if (dataLineCount == elementCount + 1)
                                                {
                                                    // Clearing afterwards leaves the shared buffer empty
                                                    // for the next PlacePly line.
                                                    objectToMega = new PlyShapeDefinition(Helper.ToInt(tokens[0]), PlyShapeDefinition.PlacePly(lines));
                                                    lines.Clear();
                                                    break;
                                                }
                                            }
                                        }

                                        // Reached both when the block completes and when the input
                                        // runs out; the inner break above leaves only the while
                                        // loop.
                                        break;
                                    }

                                case "PlaceUnion":
                                    {
                                        // Collects lines up to the one that contains "EndUnion"
                                        // anywhere in its text and closes this union; a nested
                                        // union's lines are kept whole. That line is consumed but
                                        // not kept. Without such a line, all remaining input goes
                                        // into the union.
                                        List<string> unionLines = new List<string>();
                                        // Counts nested PlaceUnion lines that are still open
                                        // inside this union.
                                        int nestedUnions = 0;
                                        while (enumerator.MoveNext())
                                        {
                                            var unionLine = enumerator.Current;
                                            // The post-decrement compares the old value. At depth
                                            // 1, an EndUnion line drops the depth to 0 and is kept
                                            // for the nested union; the next EndUnion finds 0 and
                                            // ends this union.
                                            if (unionLine.Contains("EndUnion") && nestedUnions-- == 0)
                                            {
                                                break;
                                            }
                                            if (unionLine.Contains("PlaceUnion"))
                                            {
                                                nestedUnions++;
                                            }

                                            unionLines.Add(unionLine);
                                        }

                                        // The recursive call is itself an iterator, so the nested
                                        // lines are parsed only when the union's definitions are
                                        // enumerated, each line under that call's own catch and
                                        // with its own PLY buffer.
                                        IEnumerable<ShapeDefinition> defs = ReadDefinitions(unionLines);
                                        // Rotation at 2-4 and position at 5-7 come from the
                                        // PlaceUnion line itself; eight tokens in all.
                                        objectToMega = new UnionShapeDefinition(Helper.ToInt(tokens[0]), defs, new Vector3D(Helper.ToRad(Helper.ToDouble(tokens[2])), Helper.ToRad(Helper.ToDouble(tokens[3])), Helper.ToRad(Helper.ToDouble(tokens[4]))), new Vector3D(Helper.ToDouble(tokens[5]), Helper.ToDouble(tokens[6]), Helper.ToDouble(tokens[7])));
                                        break;
                                    }
                            }
                        }
                    }
                    catch
                    {
                        // Ignore individual lines on failure.
                    }

                    // Lines that threw or matched nothing arrive here as null and produce no
                    // output, so one bad line does not stop the read.
                    if (objectToMega != null)
                    {
                        yield return objectToMega;
                    }
                }
            }
        }
    }
}
