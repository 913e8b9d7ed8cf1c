/*
 * Builds OpenGL-style call strings for a band of triangles stretched between two rings of points,
 * and packs point arrays for a polygon placement command. ToString reads both rings from flat
 * numeric lists, moves them by TransformationMatrix3 and TransformationMatrix2 respectively, and
 * interleaves them into one triangle strip inside the body's matrix and colour. SuperSymbolCommand
 * is static and does not touch the instance. It flattens two point arrays into one double array,
 * inspects the turns of the first outline to possibly set its ref flag, and passes the array to
 * Body.CommandString.
 */
using NewMath.Algebra;
using NewMath.Smart3D;
using System.Collections.Generic;
using System.Globalization;

namespace NewMath.Geometry.Solids
{
    /// <summary>
    /// Represents the class <c>PolygonObject</c>.
    /// </summary>
    public class PolygonObject : Body
    {
        /// <summary>
        /// Returns a string representation of this <c>PolygonObject</c>.
        /// </summary>
        /// <returns> String representation of this <c>PolygonObject</c>. </returns>
        public override string ToString()
        {
            List<string> Strings = new List<string>();
            List<Vector3D> Vertices1 = new List<Vector3D>();
            List<Vector3D> SecondVertices = new List<Vector3D>();
            // Vertices is read in runs of three values (x, y, z), each run becoming one point; a
            // Count of 6 gives two points. SecondVertices is read the same way from Vertices2 and
            // must supply at least as many points, since the strip loop indexes it with the same
            // i.
            for (int i = 0; i <= Vertices.Count - 2; i += 3)
            {
                Vertices1.Add(new Vector3D(Helper.ToDouble(Vertices[i].NumericValue), Helper.ToDouble(Vertices[i + 1].NumericValue), Helper.ToDouble(Vertices[i + 2].NumericValue)));
            }

            for (int i = 0; i <= Vertices2.Count - 2; i += 3)
            {
                SecondVertices.Add(new Vector3D(Helper.ToDouble(Vertices2[i].NumericValue), Helper.ToDouble(Vertices2[i + 1].NumericValue), Helper.ToDouble(Vertices2[i + 2].NumericValue)));
            }

            if (Vertices1.Count > 1)
            {
                // The first ring is moved by TransformationMatrix3 (m2) and the second by
                // TransformationMatrix2 (m1) here. TransformationMatrix itself is applied later,
                // through glMultMatrixd.
                Matrix4D m1 = TransformationMatrix2;
                Matrix4D m2 = TransformationMatrix3;
                Strings.Add("glPushMatrix()");
                Strings.Add("glMultMatrixd( { " + TransformationMatrix[0].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[4].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[8].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[12].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[1].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[5].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[9].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[13].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[2].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[6].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[10].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[14].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[3].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[7].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[11].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[15].ToString(CultureInfo.InvariantCulture) + "} )");
                Strings.Add("glColor4d(" + (Color.r / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.g / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.b / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.a / 255.0).ToString(CultureInfo.InvariantCulture) + ")");
                // 5 is GL_TRIANGLE_STRIP. Alternating first-ring and second-ring points makes each
                // new vertex form a triangle with the two before it, so the strip becomes a band
                // between the rings.
                Strings.Add("glBegin(5)");
                int i;
                Vector3D otherVector3D;
                for (i = 0; i <= Vertices1.Count - 1; i += 1)
                {
                    // Each point is replaced by its transformed copy, so the closing pair below is
                    // transformed too.
                    otherVector3D = Vertices1[i];
                    otherVector3D.TransformBy(m2);
                    Vertices1[i] = otherVector3D;
                    otherVector3D = SecondVertices[i];
                    otherVector3D.TransformBy(m1);
                    SecondVertices[i] = otherVector3D;

                    Strings.Add("glVertex3f(" + Vertices1[i].X.ToString(CultureInfo.InvariantCulture) + "," + Vertices1[i].Y.ToString(CultureInfo.InvariantCulture) + "," + Vertices1[i].Z.ToString(CultureInfo.InvariantCulture) + ")");
                    Strings.Add("glVertex3f(" + SecondVertices[i].X.ToString(CultureInfo.InvariantCulture) + "," + SecondVertices[i].Y.ToString(CultureInfo.InvariantCulture) + "," + SecondVertices[i].Z.ToString(CultureInfo.InvariantCulture) + ")");
                }

                // With three or more points, the first pair is emitted again so the band closes
                // into a loop. For example, three points give 6 + 2 = 8 vertices, which is six
                // triangles.
                if (Vertices1.Count > 2)
                {
                    Strings.Add("glVertex3f(" + Vertices1[0].X.ToString(CultureInfo.InvariantCulture) + "," + Vertices1[0].Y.ToString(CultureInfo.InvariantCulture) + "," + Vertices1[0].Z.ToString(CultureInfo.InvariantCulture) + ")");
                    Strings.Add("glVertex3f(" + SecondVertices[0].X.ToString(CultureInfo.InvariantCulture) + "," + SecondVertices[0].Y.ToString(CultureInfo.InvariantCulture) + "," + SecondVertices[0].Z.ToString(CultureInfo.InvariantCulture) + ")");
                }

                Strings.Add("glEnd()");
                Strings.Add("glPopMatrix()");
                // With exactly two points only one quad would be drawn, and the whole output is
                // discarded instead. So ToString returns an empty string unless there are at least
                // three points.
                if (Vertices1.Count <= 2)
                {
                    Strings.Clear();
                }
            }

            return string.Join("\n", Strings.ToArray());
        }

        /// <summary>
        /// SuperSymbolCommand
        /// </summary>
        /// <param name="aspect">aspect</param>
        /// <param name="points1">points1</param>
        /// <param name="points2">points2</param>
        /// <param name="isConcave">isConcave</param>
        public static string SuperSymbolCommand(Aspects aspect, Vector3D[] points1, Vector3D[] points2, ref bool isConcave)
        {
            // Sized at six doubles per points1 entry, which fits only if points2 has no more
            // points than points1. The x, y, z of every points1 point come first, then those of
            // points2; with four points each, points2 starts at index 12 of the 24 entries.
            double[] Arr = new double[points1.Length * 6];
            int i = 0;
            foreach (Vector3D point in points1)
            {
                Arr[i] = point.X;
                Arr[i + 1] = point.Y;
                Arr[i + 2] = point.Z;
                i += 3;
            }

            foreach (Vector3D point in points2)
            {
                Arr[i] = point.X;
                Arr[i + 1] = point.Y;
                Arr[i + 2] = point.Z;
                i += 3;
            }

            int surfaceNormalsCounter = 0;
            Vector3D v1b = default;
            // The first edge runs into points1[0] from the second-to-last point, so an outline
            // whose last point repeats its first starts from its true closing edge. Needs at least
            // two points.
            var v1 = points1[0] - points1[points1.Length - 2];
            for (i = 0; i <= points1.Length - 2; i += 1)
            {
                var v2 = v1;
                v1 = points1[i + 1] - points1[i];
                // Only turns sharper than the 0.0050 threshold count. After two decisions,
                // surfaceNormalsCounter stops further checks; & evaluates both sides without
                // short-circuiting.
                if (v2.AngleTo(v1) > 0.0050d & surfaceNormalsCounter < 2)
                {
                    Vector3D v1v2 = v2 * v1;
                    if (surfaceNormalsCounter == 0)
                    {
                        // The first sharp turn's product vector becomes the reference that later
                        // turns are compared against.
                        v1b = v1v2;
                        surfaceNormalsCounter = 1;
                    }
                    else if (v1v2.AngleTo(v1b) > 2.827433388230814d)
                    {
                        // A later turn whose product points away from the reference by more than
                        // the 2.827433388230814 limit sets isConcave. The flag is only ever set to
                        // true here, never reset, so the caller must pass it in as false.
                        surfaceNormalsCounter = 2;
                        isConcave = true;
                    }
                }
            }

            // The command text is the aspect's string form followed by " PlacePolygonObject", sent
            // together with the flattened coordinate array.
            return Body.CommandString("" + aspect + " PlacePolygonObject", ref Arr);
        }
    }
}
