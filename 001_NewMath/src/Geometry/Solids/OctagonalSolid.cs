/*
 * Turns a regular octagonal prism into newline-separated OpenGL-style call strings. It follows the
 * hexagonal solid step for step, and only the outline and the cap points differ. A closed octagon
 * of side L4 in the Y-Z plane goes through BezierSpline, and each point is twinned at X = L1. The
 * body's matrix and colour are written first, then a triangle strip for each side face. Two
 * triangle fans then close the caps, using corners picked from a Triangles2D triangulation of the
 * outline. The whole list is wrapped in glPushMatrix/glPopMatrix.
 */
using NewMath.Algebra;
using NewMath.Geometry.BezierSplines;
using NewMath.Geometry.Triangles;
using System.Collections.Generic;
using System.Globalization;

namespace NewMath.Geometry.Solids
{
    /// <summary>
    /// Represents the class <c>OctagonalSolid</c>.
    /// </summary>
    public class OctagonalSolid : Body
    {
        /// <summary>
        /// Returns a string representation of this <c>OctagonalSolid</c>.
        /// </summary>
        /// <returns> String representation of this <c>OctagonalSolid</c>. </returns>
        public override string ToString()
        {
            // Collects one call per entry; string.Join later joins them with newline characters.
            List<string> Strings = new List<string>();
            // The far cap and the far ends of the side faces are placed at X = l1Value, and the
            // near ones at X = 0.
            double l1Value = Helper.ToDouble(L1.NumericValue);
            Strings.Add("glPushMatrix()");
            // Brace group k (k = 0..3) lists entries k, k+4, k+8 and k+12. InvariantCulture keeps
            // the comma-separated numbers using '.' as the decimal mark.
            Strings.Add("glMultMatrixd( { " + TransformationMatrix[0].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[4].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[8].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[12].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[1].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[5].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[9].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[13].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[2].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[6].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[10].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[14].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[3].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[7].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[11].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[15].ToString(CultureInfo.InvariantCulture) + "} )");
            // Channels are divided by 255.0 into the range glColor4d reads, e.g. 51 becomes 0.2.
            Strings.Add("glColor4d(" + (Color.r / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.g / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.b / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.a / 255.0).ToString(CultureInfo.InvariantCulture) + ")");
            // p goes to BezierSpline as its first argument and is held within 1..3 first.
            int p = 1;
            if (p < 1)
                p = 1;
            if (p > 3)
                p = 3;
            double l4Value = Helper.ToDouble(L4.NumericValue);
            // X4 simplifies to l4Value / 2, and Y4 to l4Value / (2 tan 22.5 degrees), about 1.2071
            // times l4Value. For l4Value = 2, X4 = 1 and Y4 is about 2.414.
            double X4 = System.Math.Sin(22.5 / 180 * System.Math.PI) * (l4Value / (2 * System.Math.Sin(22.5 / 180 * System.Math.PI)));
            double Y4 = System.Math.Cos(22.5 / 180 * System.Math.PI) * (l4Value / (2 * System.Math.Sin(22.5 / 180 * System.Math.PI)));
            // Corners alternate between (±Y4, ±X4) and (±X4, ±Y4). Neighbours such as (-Y4,-X4)
            // and (-X4,-Y4) are (Y4 - X4) times sqrt 2 apart, which works out to exactly l4Value,
            // so every side has length L4. The first corner is repeated last to close the ring.
            var points2D = new List<Vector2D>() { new Vector2D(-Y4, -X4), new Vector2D(-X4, -Y4), new Vector2D(X4, -Y4), new Vector2D(Y4, -X4), new Vector2D(Y4, X4), new Vector2D(X4, Y4), new Vector2D(-X4, Y4), new Vector2D(-Y4, X4), new Vector2D(-Y4, -X4) };
            BezierSpline spline = new BezierSpline(p, points2D, false);
            List<Vector2D> points2d = new List<Vector2D>();
            points2d.Clear();
            Vector3D[] points = new Vector3D[spline.Points.Count];
            for (int i = 0; i <= spline.Points.Count - 1; i += 1)
            {
                points2d.Add(new Vector2D(spline.Points[i].X, spline.Points[i].Y));
                // Builds two parallel lists with the same index: points2d holds the 2D outline,
                // and points holds that outline lifted to X = l1Value.
                points[i] = new Vector3D(l1Value, spline.Points[i].X, spline.Points[i].Y);
            }

            Vector3D[] normals = new Vector3D[spline.Points.Count];
            for (int j = 0; j <= spline.Points.Count - 2; j += 1)
            {
                var p1 = new Vector3D(0, points2d[j].X, points2d[j].Y);
                normals[j] = new Vector3D(points[j], points[j + 1]) * new Vector3D(points[j], p1);
            }

            // Goes over neighbouring pairs (i, i+1), so Count points give Count - 1 side faces.
            // Because the input outline ends on its starting corner, the last pair can close the
            // ring.
            for (int i = 0; i <= points2d.Count - 2; i += 1)
            {
                Vector3D p1 = new Vector3D(0, points2d[i].X, points2d[i].Y);
                Vector3D p2 = new Vector3D(points[i].X, points[i].Y, points[i].Z);
                Vector3D p3 = new Vector3D(points[i + 1].X, points[i + 1].Y, points[i + 1].Z);
                p1 -= p2;
                p2 = p3 - p2;
                var surfaceNormal = (p1 * p2);
                surfaceNormal.Normalize();
                // 5 is GL_TRIANGLE_STRIP. Near i, near i+1, far i and far i+1 in this order give
                // two triangles that share the diagonal from near i+1 to far i and fill the
                // rectangular face.
                Strings.Add("glBegin(5)");
                Strings.Add("glVertex3f(0," + points2d[i].X.ToString(CultureInfo.InvariantCulture) + "," + points2d[i].Y.ToString(CultureInfo.InvariantCulture) + ")");
                Strings.Add("glVertex3f(0," + points2d[i + 1].X.ToString(CultureInfo.InvariantCulture) + "," + points2d[i + 1].Y.ToString(CultureInfo.InvariantCulture) + ")");
                Strings.Add("glVertex3f(" + points[i].X.ToString(CultureInfo.InvariantCulture) + "," + points[i].Y.ToString(CultureInfo.InvariantCulture) + "," + points[i].Z.ToString(CultureInfo.InvariantCulture) + ")");
                Strings.Add("glVertex3f(" + points[i + 1].X.ToString(CultureInfo.InvariantCulture) + "," + points[i + 1].Y.ToString(CultureInfo.InvariantCulture) + "," + points[i + 1].Z.ToString(CultureInfo.InvariantCulture) + ")");
                Strings.Add("glEnd()");
            }

            // The cap fans read fixed indices up to 6 from Triangles, so the triangulation of
            // points2d must produce at least seven triangles.
            Triangles2D triangles = new Triangles2D();
            triangles.LoadFromPolygon(points2d);
            // 6 is GL_TRIANGLE_FAN, centred on (l1Value, 0, 0), the middle of the octagon. It
            // passes through eight points chosen from the triangulation, using Point1 or Point2 of
            // particular triangles, and then repeats the first point so the final wedge closes.
            Strings.Add("glBegin(6)");
            Strings.Add("glVertex3f(" + l1Value.ToString(CultureInfo.InvariantCulture) + ",0,0)");
            Strings.Add("glVertex3f(" + l1Value.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[1].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[1].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(" + l1Value.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[2].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[2].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(" + l1Value.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[3].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[3].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(" + l1Value.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[5].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[5].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(" + l1Value.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[6].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[6].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(" + l1Value.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[6].Point2.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[6].Point2.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(" + l1Value.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[5].Point2.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[5].Point2.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(" + l1Value.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[2].Point2.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[2].Point2.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(" + l1Value.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[1].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[1].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glEnd()");
            // The near cap uses the same point sequence at X = 0, centred on the origin.
            Strings.Add("glBegin(6)");
            Strings.Add("glVertex3f(0, 0, 0)");
            Strings.Add("glVertex3f(0," + triangles.Triangles[1].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[1].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(0," + triangles.Triangles[2].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[2].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(0," + triangles.Triangles[3].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[3].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(0," + triangles.Triangles[5].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[5].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(0," + triangles.Triangles[6].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[6].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(0," + triangles.Triangles[6].Point2.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[6].Point2.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(0," + triangles.Triangles[5].Point2.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[5].Point2.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(0," + triangles.Triangles[2].Point2.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[2].Point2.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(0," + triangles.Triangles[1].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[1].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glEnd()");
            // Pops the matrix pushed at the top, so later output is unaffected by this body's
            // transform.
            Strings.Add("glPopMatrix()");
            return string.Join("\n", Strings.ToArray());
        }
    }
}
