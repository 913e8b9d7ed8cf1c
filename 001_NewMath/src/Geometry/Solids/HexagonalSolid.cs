/*
 * Turns a hexagonal prism into newline-separated OpenGL-style call strings. The body's
 * TransformationMatrix and Color are written first, inside a glPushMatrix/glPopMatrix pair. A
 * closed hexagon of side L4, lying in the Y-Z plane, is passed through BezierSpline, and each
 * resulting point gets a twin shifted along X to L1. Each pair of neighbouring points becomes a
 * triangle-strip side face. Triangles2D, loaded from the same outline, supplies the corners for
 * two triangle fans that close the caps at X = L1 and X = 0.
 */
using NewMath.Algebra;
using NewMath.Geometry.BezierSplines;
using NewMath.Geometry.Triangles;
using System.Collections.Generic;
using System.Globalization;

namespace NewMath.Geometry.Solids
{
    /// <summary>
    /// Represents the class <c>HexagonalSolid</c>.
    /// </summary>
    public class HexagonalSolid : Body
    {
        /// <summary>
        /// Returns a string representation of this <c>HexagonalSolid</c>.
        /// </summary>
        /// <returns> String representation of this <c>HexagonalSolid</c>. </returns>
        public override string ToString()
        {
            // Holds one call per entry, in the order they must run; string.Join at the end puts
            // them on separate lines.
            List<string> Strings = new List<string>();
            // L1 sets the prism's extent along X: the far cap sits at X = l1Value and the near cap
            // at X = 0.
            double l1Value = Helper.ToDouble(L1.NumericValue);
            Strings.Add("glPushMatrix()");
            // Each brace group takes the entries k, k+4, k+8 and k+12 for k = 0..3, so group one
            // is entries 0,4,8,12 and group two is 1,5,9,13. InvariantCulture keeps the decimal
            // point a '.' so commas stay unambiguous as separators.
            Strings.Add("glMultMatrixd( { " + TransformationMatrix[0].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[4].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[8].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[12].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[1].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[5].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[9].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[13].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[2].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[6].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[10].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[14].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[3].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[7].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[11].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[15].ToString(CultureInfo.InvariantCulture) + "} )");
            // Each colour channel is divided by 255.0 for glColor4d, so 255 becomes 1 and 128
            // becomes about 0.502.
            Strings.Add("glColor4d(" + (Color.r / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.g / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.b / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.a / 255.0).ToString(CultureInfo.InvariantCulture) + ")");
            // Passed as the first BezierSpline argument; the octagonal solid holds the same value
            // within 1..3 before passing it.
            int p = 1;
            double l4Value = Helper.ToDouble(L4.NumericValue);
            // Corners sit at distance l4Value from the origin, and neighbouring corners are also
            // l4Value apart (sqrt(0.75 + 0.25) times l4Value), so L4 is the side length. For
            // l4Value = 2 the corners are (0,-2), (1.732,-1), (1.732,1), (0,2), (-1.732,1) and
            // (-1.732,-1). The first corner is repeated at the end so the ring of points is
            // closed.
            var points2D = new List<Vector2D>() { new Vector2D(0, -l4Value), new Vector2D(System.Math.Sin(60d / 180 * System.Math.PI) * l4Value, -l4Value / 2), new Vector2D(System.Math.Sin(60d / 180 * System.Math.PI) * l4Value, l4Value / 2), new Vector2D(0, l4Value), new Vector2D(-System.Math.Sin(60d / 180 * System.Math.PI) * l4Value, l4Value / 2), new Vector2D(-System.Math.Sin(60d / 180 * System.Math.PI) * l4Value, -l4Value / 2), new Vector2D(0, -l4Value) };
            BezierSpline spline = new BezierSpline(p, points2D, false);
            List<Vector2D> points2d = new List<Vector2D>();
            points2d.Clear();
            Vector3D[] points = new Vector3D[spline.Points.Count];
            for (int i = 0; i <= spline.Points.Count - 1; i += 1)
            {
                points2d.Add(new Vector2D(spline.Points[i].X, spline.Points[i].Y));
                // points2d keeps the outline as 2D points, and points holds the same outline
                // lifted to X = l1Value. The side and cap code below pairs each with the other,
                // index by index.
                points[i] = new Vector3D(l1Value, spline.Points[i].X, spline.Points[i].Y);
            }

            Vector3D[] normals = new Vector3D[spline.Points.Count];
            for (int j = 0; j <= spline.Points.Count - 2; j += 1)
            {
                var p1 = new Vector3D(0, points2d[j].X, points2d[j].Y);
                normals[j] = new Vector3D(points[j], points[j + 1]) * new Vector3D(points[j], p1);
            }

            // Walks neighbouring pairs i and i+1, so the last point is used only as the end of the
            // final pair. Each pair adds one rectangular side face between the near and far
            // outlines.
            for (int i = 0; i <= points2d.Count - 2; i += 1)
            {
                Vector3D p1 = new Vector3D(0, points2d[i].X, points2d[i].Y);
                Vector3D p2 = new Vector3D(points[i].X, points[i].Y, points[i].Z);
                Vector3D p3 = new Vector3D(points[i + 1].X, points[i + 1].Y, points[i + 1].Z);
                p1 -= p2;
                p2 = p3 - p2;
                var surfaceNormal = (p1 * p2);
                surfaceNormal.Normalize();
                // 5 is GL_TRIANGLE_STRIP. The order near i, near i+1, far i, far i+1 yields the
                // triangles (near i, near i+1, far i) and (near i+1, far i, far i+1), which
                // together cover the face.
                Strings.Add("glBegin(5)");
                Strings.Add("glVertex3f(0," + points2d[i].X.ToString(CultureInfo.InvariantCulture) + "," + points2d[i].Y.ToString(CultureInfo.InvariantCulture) + ")");
                Strings.Add("glVertex3f(0," + points2d[i + 1].X.ToString(CultureInfo.InvariantCulture) + "," + points2d[i + 1].Y.ToString(CultureInfo.InvariantCulture) + ")");
                Strings.Add("glVertex3f(" + points[i].X.ToString(CultureInfo.InvariantCulture) + "," + points[i].Y.ToString(CultureInfo.InvariantCulture) + "," + points[i].Z.ToString(CultureInfo.InvariantCulture) + ")");
                Strings.Add("glVertex3f(" + points[i + 1].X.ToString(CultureInfo.InvariantCulture) + "," + points[i + 1].Y.ToString(CultureInfo.InvariantCulture) + "," + points[i + 1].Z.ToString(CultureInfo.InvariantCulture) + ")");
                Strings.Add("glEnd()");
            }

            // The caps read points straight out of this triangulation by fixed index, so Triangles
            // must hold at least five entries (index 4 is read).
            Triangles2D triangles = new Triangles2D();
            triangles.LoadFromPolygon(points2d);
            // 6 is GL_TRIANGLE_FAN. The fan is centred on (l1Value, 0, 0), the centre of the
            // outline. It runs through six points taken from the triangulation and repeats the
            // first of them so the last wedge closes.
            Strings.Add("glBegin(6)");
            Strings.Add("glVertex3f(" + l1Value.ToString(CultureInfo.InvariantCulture) + ",0,0)");
            Strings.Add("glVertex3f(" + l1Value.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[2].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[2].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(" + l1Value.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[3].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[3].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(" + l1Value.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[4].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[4].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(" + l1Value.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[4].Point2.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[4].Point2.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(" + l1Value.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[3].Point2.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[3].Point2.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(" + l1Value.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[0].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[0].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(" + l1Value.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[2].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[2].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glEnd()");
            // Repeats the same fan at X = 0 to close the near end.
            Strings.Add("glBegin(6)");
            Strings.Add("glVertex3f(0, 0, 0)");
            Strings.Add("glVertex3f(0," + triangles.Triangles[2].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[2].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(0," + triangles.Triangles[3].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[3].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(0," + triangles.Triangles[4].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[4].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(0," + triangles.Triangles[4].Point2.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[4].Point2.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(0," + triangles.Triangles[3].Point2.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[3].Point2.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(0," + triangles.Triangles[0].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[0].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glVertex3f(0," + triangles.Triangles[2].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[2].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            Strings.Add("glEnd()");
            // Restores the matrix pushed at the start, so the body's transform does not leak into
            // calls emitted after this string.
            Strings.Add("glPopMatrix()");
            return string.Join("\n", Strings.ToArray());
        }
    }
}
