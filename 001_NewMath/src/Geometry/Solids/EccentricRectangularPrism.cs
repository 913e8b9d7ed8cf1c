/*
 * Draws a solid joining two rectangles as six quads, each emitted as an OpenGL-style triangle
 * strip between a push/pop of the body's transform. The base rectangle is centred on the origin,
 * with L1 along Y and L2 along (sin A1, 0, cos A1). The top rectangle has L3 along Y and L4 along
 * (sin A2, 0, cos A2). It is moved by L5 in X, starts L6 above the base's low Y edge, and is
 * shifted in Z by L7 plus half the width difference. Every vertex is recomputed inline, so a
 * change to one corner formula has to be repeated in each strip that uses that corner.
 */
using NewMath.Algebra;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace NewMath.Geometry.Solids
{
    public class EccentricRectangularPrism : Body
    {
        public override string ToString()
        {
            List<string> Result = new List<string>();
            // A1 and A2 go straight into Math.Sin and Math.Cos, so they are radians.
            double A1Value = Helper.ToDouble(this.A1.NumericValue);
            double A2Value = Helper.ToDouble(this.A2.NumericValue);

            // L1 and L2 size the base, L3 and L4 size the top, and L5, L6 and L7 shift the top
            // against the base.
            double L1Value = Helper.ToDouble(this.L1.NumericValue);
            double L2Value = Helper.ToDouble(this.L2.NumericValue);
            double L3Value = Helper.ToDouble(this.L3.NumericValue);
            double L4Value = Helper.ToDouble(this.L4.NumericValue);
            double L5Value = Helper.ToDouble(this.L5.NumericValue);
            double L6Value = Helper.ToDouble(this.L6.NumericValue);
            double L7Value = Helper.ToDouble(this.L7.NumericValue);

            Result.Add("glPushMatrix()");
            // Unlike in the cylinder and cone, the entries here are printed unrounded and with
            // spaces inside the braces. The stride-4 order is the same: 0,4,8,12 first, then
            // 1,5,9,13, and so on.
            Result.Add("glMultMatrixd( { " + TransformationMatrix[0].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[4].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[8].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[12].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[1].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[5].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[9].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[13].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[2].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[6].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[10].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[14].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[3].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[7].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[11].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[15].ToString(CultureInfo.InvariantCulture) + "} )");
            Result.Add("glColor4d(" + (this.Color.r / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (this.Color.g / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (this.Color.b / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (this.Color.a / 255.0).ToString(CultureInfo.InvariantCulture) + ")");

            // This is the base face. A four-vertex strip makes one quad from two triangles, so the
            // corners go in zigzag order: a corner, its partner across Y, the corner across the
            // width, then that one's Y partner. Listing them around the perimeter instead would
            // leave part of the quad uncovered.
            Result.Add("glBegin(5)");
            Result.Add("glVertex3f(" + (Math.Sin(A1Value) * -L2Value / 2d).ToString(CultureInfo.InvariantCulture) + "," + (L1Value / 2d).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A1Value) * -L2Value / 2d).ToString(CultureInfo.InvariantCulture) + ")");
            Result.Add("glVertex3f(" + (Math.Sin(A1Value) * -L2Value / 2d).ToString(CultureInfo.InvariantCulture) + "," + (-L1Value / 2d).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A1Value) * -L2Value / 2d).ToString(CultureInfo.InvariantCulture) + ")");
            Result.Add("glVertex3f(" + (Math.Sin(A1Value) * L2Value / 2d).ToString(CultureInfo.InvariantCulture) + "," + (L1Value / 2d).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A1Value) * L2Value / 2d).ToString(CultureInfo.InvariantCulture) + ")");
            Result.Add("glVertex3f(" + (Math.Sin(A1Value) * L2Value / 2d).ToString(CultureInfo.InvariantCulture) + "," + (-L1Value / 2d).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A1Value) * L2Value / 2d).ToString(CultureInfo.InvariantCulture) + ")");
            Result.Add("glEnd()");


            Result.Add("glBegin(5)");
            // This is the top face. With A2 = 0, Z runs from -L2/2 + L7 to L4 - L2/2 + L7, and Y
            // from -L1/2 + L6 to -L1/2 + L6 + L3. For example, L1 = 100, L2 = 40, L3 = 60, L4 =
            // 20, L6 = 10 and L7 = 0 give Y from -40 to 20 and Z from -20 to 0. Its low Z edge
            // then lines up with the base's edge when A1 is also 0.
            Result.Add("glVertex3f(" + (Math.Sin(A2Value) * -L4Value / 2d + L5Value).ToString(CultureInfo.InvariantCulture) + "," + (-L1Value / 2d + L6Value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A2Value) * -L4Value / 2d + L4Value / 2d - L2Value / 2d + L7Value).ToString(CultureInfo.InvariantCulture) + ")");
            Result.Add("glVertex3f(" + (Math.Sin(A2Value) * -L4Value / 2d + L5Value).ToString(CultureInfo.InvariantCulture) + "," + (-L1Value / 2d + L3Value + L6Value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A2Value) * -L4Value / 2d + L4Value / 2d - L2Value / 2d + L7Value).ToString(CultureInfo.InvariantCulture) + ")");
            Result.Add("glVertex3f(" + (Math.Sin(A2Value) * L4Value / 2d + L5Value).ToString(CultureInfo.InvariantCulture) + "," + (-L1Value / 2d + L6Value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A2Value) * L4Value / 2d + L4Value / 2d - L2Value / 2d + L7Value).ToString(CultureInfo.InvariantCulture) + ")");
            Result.Add("glVertex3f(" + (Math.Sin(A2Value) * L4Value / 2d + L5Value).ToString(CultureInfo.InvariantCulture) + "," + (-L1Value / 2d + L3Value + L6Value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A2Value) * L4Value / 2d + L4Value / 2d - L2Value / 2d + L7Value).ToString(CultureInfo.InvariantCulture) + ")");
            Result.Add("glEnd()");

            Result.Add("glBegin(5)");
            // This side sits on the low-Y edge: base corners at y = -L1/2 alternate with top
            // corners at y = -L1/2 + L6.
            Result.Add("glVertex3f(" + (Math.Sin(A1Value) * -L2Value / 2d).ToString(CultureInfo.InvariantCulture) + "," + (-L1Value / 2d).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A1Value) * -L2Value / 2d).ToString(CultureInfo.InvariantCulture) + ")");
            Result.Add("glVertex3f(" + (Math.Sin(A2Value) * -L4Value / 2d + L5Value).ToString(CultureInfo.InvariantCulture) + "," + (-L1Value / 2d + L6Value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A2Value) * -L4Value / 2d + L4Value / 2d - L2Value / 2d + L7Value).ToString(CultureInfo.InvariantCulture) + ")");
            Result.Add("glVertex3f(" + (Math.Sin(A1Value) * L2Value / 2d).ToString(CultureInfo.InvariantCulture) + "," + (-L1Value / 2d).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A1Value) * L2Value / 2d).ToString(CultureInfo.InvariantCulture) + ")");
            Result.Add("glVertex3f(" + (Math.Sin(A2Value) * L4Value / 2d + L5Value).ToString(CultureInfo.InvariantCulture) + "," + (-L1Value / 2d + L6Value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A2Value) * L4Value / 2d + L4Value / 2d - L2Value / 2d + L7Value).ToString(CultureInfo.InvariantCulture) + ")");
            Result.Add("glEnd()");

            Result.Add("glBegin(5)");
            // This side sits on the high-Y edge: base corners at y = +L1/2 pair with top corners
            // at y = -L1/2 + L3 + L6.
            Result.Add("glVertex3f(" + (Math.Sin(A1Value) * L2Value / 2d).ToString(CultureInfo.InvariantCulture) + "," + (L1Value / 2d).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A1Value) * L2Value / 2d).ToString(CultureInfo.InvariantCulture) + ")");
            Result.Add("glVertex3f(" + (Math.Sin(A2Value) * L4Value / 2d + L5Value).ToString(CultureInfo.InvariantCulture) + "," + (-L1Value / 2d + L3Value + L6Value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A2Value) * L4Value / 2d + L4Value / 2d - L2Value / 2d + L7Value).ToString(CultureInfo.InvariantCulture) + ")");
            Result.Add("glVertex3f(" + (Math.Sin(A1Value) * -L2Value / 2d).ToString(CultureInfo.InvariantCulture) + "," + (L1Value / 2d).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A1Value) * -L2Value / 2d).ToString(CultureInfo.InvariantCulture) + ")");
            Result.Add("glVertex3f(" + (Math.Sin(A2Value) * -L4Value / 2d + L5Value).ToString(CultureInfo.InvariantCulture) + "," + (-L1Value / 2d + L3Value + L6Value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A2Value) * -L4Value / 2d + L4Value / 2d - L2Value / 2d + L7Value).ToString(CultureInfo.InvariantCulture) + ")");
            Result.Add("glEnd()");

            Result.Add("glBegin(5)");
            // This side joins the positive-width edges of both rectangles, where the L2/2 and L4/2
            // terms are added.
            Result.Add("glVertex3f(" + (Math.Sin(A1Value) * L2Value / 2d).ToString(CultureInfo.InvariantCulture) + "," + (L1Value / 2d).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A1Value) * L2Value / 2d).ToString(CultureInfo.InvariantCulture) + ")");
            Result.Add("glVertex3f(" + (Math.Sin(A1Value) * L2Value / 2d).ToString(CultureInfo.InvariantCulture) + "," + (-L1Value / 2d).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A1Value) * L2Value / 2d).ToString(CultureInfo.InvariantCulture) + ")");
            Result.Add("glVertex3f(" + (Math.Sin(A2Value) * L4Value / 2d + L5Value).ToString(CultureInfo.InvariantCulture) + "," + (-L1Value / 2d + L3Value + L6Value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A2Value) * L4Value / 2d + L4Value / 2d - L2Value / 2d + L7Value).ToString(CultureInfo.InvariantCulture) + ")");
            Result.Add("glVertex3f(" + (Math.Sin(A2Value) * L4Value / 2d + L5Value).ToString(CultureInfo.InvariantCulture) + "," + (-L1Value / 2d + L6Value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A2Value) * L4Value / 2d + L4Value / 2d - L2Value / 2d + L7Value).ToString(CultureInfo.InvariantCulture) + ")");
            Result.Add("glEnd()");

            Result.Add("glBegin(5)");
            // This side joins the negative-width edges, where the L2/2 and L4/2 terms are
            // subtracted.
            Result.Add("glVertex3f(" + (Math.Sin(A1Value) * -L2Value / 2d).ToString(CultureInfo.InvariantCulture) + "," + (-L1Value / 2d).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A1Value) * -L2Value / 2d).ToString(CultureInfo.InvariantCulture) + ")");
            Result.Add("glVertex3f(" + (Math.Sin(A1Value) * -L2Value / 2d).ToString(CultureInfo.InvariantCulture) + "," + (L1Value / 2d).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A1Value) * -L2Value / 2d).ToString(CultureInfo.InvariantCulture) + ")");
            Result.Add("glVertex3f(" + (Math.Sin(A2Value) * -L4Value / 2d + L5Value).ToString(CultureInfo.InvariantCulture) + "," + (-L1Value / 2d + L6Value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A2Value) * -L4Value / 2d + L4Value / 2d - L2Value / 2d + L7Value).ToString(CultureInfo.InvariantCulture) + ")");
            Result.Add("glVertex3f(" + (Math.Sin(A2Value) * -L4Value / 2d + L5Value).ToString(CultureInfo.InvariantCulture) + "," + (-L1Value / 2d + L3Value + L6Value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A2Value) * -L4Value / 2d + L4Value / 2d - L2Value / 2d + L7Value).ToString(CultureInfo.InvariantCulture) + ")");
            Result.Add("glEnd()");

            // The pop matches the push at the start, so every strip above is drawn in the
            // transformed frame.
            Result.Add("glPopMatrix()");

            return string.Join("\n", Result);
        }
    }
}
