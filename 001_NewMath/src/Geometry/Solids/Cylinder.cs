/*
 * Renders a straight circular cylinder as newline-separated OpenGL-style call text. The body's
 * transform and colour are set inside a glPushMatrix/glPopMatrix pair. One triangle strip then
 * draws the side wall and two triangle fans close the ends. The axis runs along local X from 0 to
 * L1, both ends have radius D1/2, and the number of segments around the circle grows with D1.
 */
using NewMath.Algebra;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace NewMath.Geometry.Solids
{
    public class Cylinder : Body
    {
        public override string ToString()
        {
            List<string> Result = new List<string>();
            // Segments are picked from D1: below 0.1 gives 8, below 10 gives 18, below 100 gives
            // 36, and anything else keeps 72. For example, D1 = 5 gives 18 segments, so each step
            // is 360/18 = 20°.
            int Sections = 72;
            if (Helper.ToDouble(this.D1.NumericValue) < 0.1d)
            {
                Sections = 8;
            }
            else if (Helper.ToDouble(this.D1.NumericValue) < 10.0d)
            {
                Sections = 18;
            }
            else if (Helper.ToDouble(this.D1.NumericValue) < 100.0d)
            {
                Sections = 36;
            }

            Result.Add("glPushMatrix()");
            // Sixteen entries are each rounded to 4 decimals and printed with the invariant
            // culture, so the decimal mark is always a dot. They are read at stride 4: indices
            // 0,4,8,12 form the first brace group, then 1,5,9,13, and so on.
            Result.Add("glMultMatrixd({" + Math.Round(TransformationMatrix[0], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(TransformationMatrix[4], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(this.TransformationMatrix[8], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(this.TransformationMatrix[12], 4).ToString(CultureInfo.InvariantCulture) + "}{" + Math.Round(this.TransformationMatrix[1], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(this.TransformationMatrix[5], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(this.TransformationMatrix[9], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(this.TransformationMatrix[13], 4).ToString(CultureInfo.InvariantCulture) + "}{" + Math.Round(this.TransformationMatrix[2], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(this.TransformationMatrix[6], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(this.TransformationMatrix[10], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(this.TransformationMatrix[14], 4).ToString(CultureInfo.InvariantCulture) + "}{" + Math.Round(this.TransformationMatrix[3], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(this.TransformationMatrix[7], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(this.TransformationMatrix[11], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(this.TransformationMatrix[15], 4).ToString(CultureInfo.InvariantCulture) + "})");
            // Colour bytes are scaled to the 0–1 range for glColor4d, so 255 becomes 1 and 51
            // becomes 0.2.
            Result.Add("glColor4d(" + (this.Color.r / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (this.Color.g / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (this.Color.b / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (this.Color.a / 255.0).ToString(CultureInfo.InvariantCulture) + ")");

            double L1Value = Helper.ToDouble(this.L1.NumericValue);
            double Radius1 = Helper.ToDouble(this.D1.NumericValue) / 2d;
            double Radius2 = Helper.ToDouble(this.D1.NumericValue) / 2d;

            // Mode 5 is GL_TRIANGLE_STRIP: each step adds a vertex on the x = 0 ring and its
            // partner on the x = L1 ring. Running i up to Sections inclusive repeats angle 2π, the
            // same place as angle 0, so the wall closes.
            Result.Add("glBegin(5)");
            for (int i = 0; i <= Sections; i++)
            {
                double Winkel1 = (double)i / Sections * 2 * Math.PI;
                double Winkel2 = (double)i / Sections * 2 * Math.PI;

                double CylinderHeadCircle1_Y = Math.Cos(Winkel1) * Radius1;
                double CylinderHeadCircle1_Z = Math.Sin(Winkel1) * Radius1;
                double CylinderHeadCircle2_Y = Math.Cos(Winkel2) * Radius2;

                Result.Add("glVertex3f(0," + CylinderHeadCircle1_Y.ToString(CultureInfo.InvariantCulture) + "," + (-CylinderHeadCircle1_Z).ToString(CultureInfo.InvariantCulture) + ")");
                Result.Add("glVertex3f(" + L1Value.ToString(CultureInfo.InvariantCulture) + "," + CylinderHeadCircle2_Y.ToString(CultureInfo.InvariantCulture) + "," + (-Math.Sin(Winkel2) * Radius2).ToString(CultureInfo.InvariantCulture) + ")");
            }
            Result.Add("glEnd()");

            // Mode 6 is GL_TRIANGLE_FAN, with its centre at the origin. This cap uses +sin for Z
            // where the wall uses -sin, so it walks the same circle in the opposite direction.
            Result.Add("glBegin(6)");
            Result.Add("glVertex3f(0,0,0)");
            for (int i = 0; i <= Sections; i++)
            {
                double CylinderHeadCircle1_Y = Math.Cos((double)i / Sections * 2 * Math.PI) * Radius1;
                Result.Add("glVertex3f(0," + CylinderHeadCircle1_Y.ToString(CultureInfo.InvariantCulture) + "," + (Math.Sin((double)i / Sections * 2 * Math.PI) * Radius1).ToString(CultureInfo.InvariantCulture) + ")");
            }
            Result.Add("glEnd()");

            // This end cap fan is centred at (L1,0,0).
            Result.Add("glBegin(6)");
            Result.Add("glVertex3f(" + L1Value.ToString(CultureInfo.InvariantCulture) + ",0,0)");
            for (int i = 0; i <= Sections; i++)
            {
                // Angles start at step i + 1, so with 18 segments the rim runs from 20° to 380°.
                // Its 19 points still close the ring, only starting one step later than the other
                // cap.
                double CylinderHeadCircle2_Y = Math.Cos(1.0d * (i + 1) / Sections * 2 * Math.PI) * Radius2;
                Result.Add("glVertex3f(" + L1Value.ToString(CultureInfo.InvariantCulture) + "," + CylinderHeadCircle2_Y.ToString(CultureInfo.InvariantCulture) + "," + (-Math.Sin(1.0d * (i + 1) / Sections * 2 * Math.PI) * Radius2).ToString(CultureInfo.InvariantCulture) + ")");
            }
            Result.Add("glEnd()");

            Result.Add("glPopMatrix()");


            return string.Join("\n", Result);
        }
    }
}
