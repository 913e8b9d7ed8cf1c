/*
 * Draws a loft from a tilted rectangle at the origin to a tilted circle, as OpenGL-style text
 * between a push/pop of the body's transform. One triangle fan fills the circle, and four more
 * fans connect each rectangle corner to the quarter of the circle facing it. Four single triangles
 * close the wedges between neighbouring quarters at the circle's extreme points, and a last strip
 * fills the rectangle. The circle always uses 36 segments of 10°, whatever D1 is. For example,
 * with A1 = A2 = 0, L1 = 40, L2 = 20, D1 = 10 and L3 = 30, the corners are (0, ±20, ±10) and the
 * circle of radius 5 lies in the plane x = 30.
 */
using NewMath.Algebra;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace NewMath.Geometry.Solids
{
    /// <summary>
    /// Transition from an L1 by L2 rectangle tilted by A1 to a circle of diameter D1 centred at
    /// (L3, L4, L5) and tilted by A2.
    /// </summary>
    public class EccentricTransitionElement : Body
    {
        public override string ToString()
        {
            List<string> result = new List<string>();
            double l1Value = Helper.ToDouble(L1.NumericValue);
            double l2Value = Helper.ToDouble(L2.NumericValue);
            double l3Value = Helper.ToDouble(L3.NumericValue);
            // ak and bk hold L4 and L5, the Y and Z of the circle centre; L3 is its X.
            double ak = Helper.ToDouble(L4.NumericValue);
            double bk = Helper.ToDouble(L5.NumericValue);
            double d1Value = Helper.ToDouble(D1.NumericValue);
            double a1Value = Helper.ToDouble(A1.NumericValue);
            double a2Value = Helper.ToDouble(A2.NumericValue);
            result.Add("glPushMatrix()");
            result.Add("glMultMatrixd( { " + TransformationMatrix[0].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[4].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[8].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[12].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[1].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[5].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[9].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[13].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[2].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[6].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[10].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[14].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[3].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[7].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[11].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[15].ToString(CultureInfo.InvariantCulture) + "} )");
            result.Add("glColor4d(" + (Color.r / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.g / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.b / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.a / 255.0).ToString(CultureInfo.InvariantCulture) + ")");

            result.Add("glBegin(6)");
            result.Add("glVertex3f(" + l3Value.ToString(CultureInfo.InvariantCulture) + "," + ak.ToString(CultureInfo.InvariantCulture) + "," + bk.ToString(CultureInfo.InvariantCulture) + ")");
            // Steps of π/18 (10°) from i = 0 to 36 inclusive close the ring. This fan starts at
            // the +tilted point, because cos 0 = 1. It reaches the -Y point at i = 9, because Y
            // uses -sin.
            for (int i = 0; i <= 36; i += 1)
            {
                result.Add("glVertex3f(" + (System.Math.Cos(i * System.Math.PI / 18) * (d1Value / 2) * System.Math.Sin(a2Value) + l3Value).ToString(CultureInfo.InvariantCulture) + "," + (-System.Math.Sin(i * System.Math.PI / 18) * (d1Value / 2) + ak).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(i * System.Math.PI / 18) * (d1Value / 2) * System.Math.Cos(a2Value) + bk).ToString(CultureInfo.InvariantCulture) + ")");
            }
            result.Add("glEnd()");


            result.Add("glBegin(6)");
            // This corner is on the +L2/2 side at y = -L1/2. The quarter fans use sin for the
            // tilted axis and -cos for Y, which differs from the circle fan. Here i = 0 gives (L3,
            // L4 - D1/2, L5) and i = 9 gives the +tilted point, the same positions the circle fan
            // reaches at its i = 9 and i = 0.
            result.Add("glVertex3f(" + (l2Value / 2 * System.Math.Sin(a1Value)).ToString(CultureInfo.InvariantCulture) + "," + (-l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (l2Value / 2 * System.Math.Cos(a1Value)).ToString(CultureInfo.InvariantCulture) + ")");
            // Each of these four fans spans a quarter circle (i 0–9, 9–18, 18–27, 27–36, each 90°)
            // and joins it to one rectangle corner. Shared boundary points stitch the quarters
            // together.
            for (int i = 0; i <= 9; i += 1)
            {
                result.Add("glVertex3f(" + (System.Math.Sin((i) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Sin(a2Value) + l3Value).ToString(CultureInfo.InvariantCulture) + "," + (-System.Math.Cos((i) * System.Math.PI / 18) * (d1Value / 2) + ak).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Sin((i) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Cos(a2Value) + bk).ToString(CultureInfo.InvariantCulture) + ")");
            }
            result.Add("glEnd()");


            result.Add("glBegin(6)");
            // This corner is on the +L2/2 side at y = +L1/2 and meets the quarter from the +tilted
            // point (i = 9) to the +Y point (i = 18).
            result.Add("glVertex3f(" + (l2Value / 2 * System.Math.Sin(a1Value)).ToString(CultureInfo.InvariantCulture) + "," + (l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (l2Value / 2 * System.Math.Cos(a1Value)).ToString(CultureInfo.InvariantCulture) + ")");
            for (int i = 9; i <= 18; i += 1)
            {
                result.Add("glVertex3f(" + (System.Math.Sin((i) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Sin(a2Value) + l3Value).ToString(CultureInfo.InvariantCulture) + "," + (-System.Math.Cos((i) * System.Math.PI / 18) * (d1Value / 2) + ak).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Sin((i) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Cos(a2Value) + bk).ToString(CultureInfo.InvariantCulture) + ")");
            }
            result.Add("glEnd()");

            result.Add("glBegin(6)");
            // This corner is on the -L2/2 side at y = +L1/2 and meets the quarter from +Y (i = 18)
            // to the -tilted point (i = 27).
            result.Add("glVertex3f(" + (-l2Value / 2 * System.Math.Sin(a1Value)).ToString(CultureInfo.InvariantCulture) + "," + (l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-l2Value / 2 * System.Math.Cos(a1Value)).ToString(CultureInfo.InvariantCulture) + ")");
            for (int i = 18; i <= 27; i += 1)
            {
                result.Add("glVertex3f(" + (System.Math.Sin((i) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Sin(a2Value) + l3Value).ToString(CultureInfo.InvariantCulture) + "," + (-System.Math.Cos((i) * System.Math.PI / 18) * (d1Value / 2) + ak).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Sin((i) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Cos(a2Value) + bk).ToString(CultureInfo.InvariantCulture) + ")");
            }
            result.Add("glEnd()");

            result.Add("glBegin(6)");
            // This corner is on the -L2/2 side at y = -L1/2 and meets the last quarter, from
            // -tilted (i = 27) back to -Y (i = 36, the same place as i = 0).
            result.Add("glVertex3f(" + (-l2Value / 2 * System.Math.Sin(a1Value)).ToString(CultureInfo.InvariantCulture) + "," + (-l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-l2Value / 2 * System.Math.Cos(a1Value)).ToString(CultureInfo.InvariantCulture) + ")");
            for (int i = 27; i <= 36; i += 1)
            {
                result.Add("glVertex3f(" + (System.Math.Sin((i) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Sin(a2Value) + l3Value).ToString(CultureInfo.InvariantCulture) + "," + (-System.Math.Cos((i) * System.Math.PI / 18) * (d1Value / 2) + ak).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Sin((i) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Cos(a2Value) + bk).ToString(CultureInfo.InvariantCulture) + ")");
            }
            result.Add("glEnd()");

            // A three-vertex strip draws a single triangle. This one joins the circle's -Y point
            // to the two corners at y = -L1/2, filling the wedge between the first and last corner
            // fans. With D1 = 10 and L4 = 0, that point has y = -5.
            result.Add("glBegin(5)");
            result.Add("glVertex3f(" + l3Value.ToString(CultureInfo.InvariantCulture) + "," + (-(d1Value / 2) + ak).ToString(CultureInfo.InvariantCulture) + "," + bk.ToString(CultureInfo.InvariantCulture) + ")");
            result.Add("glVertex3f(" + (System.Math.Sin(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            result.Add("glVertex3f(" + (System.Math.Sin(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            result.Add("glEnd()");

            // This triangle joins the +Y point to the two corners at y = +L1/2, between the second
            // and third corner fans.
            result.Add("glBegin(5)");
            result.Add("glVertex3f(" + l3Value.ToString(CultureInfo.InvariantCulture) + "," + ((d1Value / 2) + ak).ToString(CultureInfo.InvariantCulture) + "," + bk.ToString(CultureInfo.InvariantCulture) + ")");
            result.Add("glVertex3f(" + (System.Math.Sin(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            result.Add("glVertex3f(" + (System.Math.Sin(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            result.Add("glEnd()");

            result.Add("glBegin(5)");
            // This triangle joins the -tilted point (L3 - D1/2·sin A2, L4, L5 - D1/2·cos A2) to
            // the two corners on the -L2/2 side, between the third and fourth fans.
            result.Add("glVertex3f(" + (System.Math.Sin(a2Value) * -(d1Value / 2) + l3Value).ToString(CultureInfo.InvariantCulture) + "," + ak.ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a2Value) * -(d1Value / 2) + bk).ToString(CultureInfo.InvariantCulture) + ")");
            result.Add("glVertex3f(" + (System.Math.Sin(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            result.Add("glVertex3f(" + (System.Math.Sin(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            result.Add("glEnd()");

            result.Add("glBegin(5)");
            // This triangle joins the +tilted point to the two corners on the +L2/2 side, between
            // the first and second fans.
            result.Add("glVertex3f(" + (System.Math.Sin(a2Value) * (d1Value / 2) + l3Value).ToString(CultureInfo.InvariantCulture) + "," + ak.ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a2Value) * (d1Value / 2) + bk).ToString(CultureInfo.InvariantCulture) + ")");
            result.Add("glVertex3f(" + (System.Math.Sin(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            result.Add("glVertex3f(" + (System.Math.Sin(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            result.Add("glEnd()");

            // This is the rectangle face, with corners in zigzag order so the two strip triangles
            // cover it.
            result.Add("glBegin(5)");
            result.Add("glVertex3f(" + (System.Math.Sin(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            result.Add("glVertex3f(" + (System.Math.Sin(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            result.Add("glVertex3f(" + (System.Math.Sin(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            result.Add("glVertex3f(" + (System.Math.Sin(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            result.Add("glEnd()");

            // The pop restores the matrix pushed at the start.
            result.Add("glPopMatrix()");

            return string.Join("\n", result);
        }
    }
}
