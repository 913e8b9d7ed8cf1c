/*
 * Turns a rectangular torus into text in two ways. ToString emits OpenGL-style command lines that
 * sweep a rectangular cross-section around a centre. SuperSymbolCommand builds a placement command
 * from the corners of two cross-sections. ToString reads A1, L1, L2 and R1 from the inherited Body
 * members and wraps all geometry in a glPushMatrix/glPopMatrix pair, together with the body's
 * TransformationMatrix and colour. Inside that pair it draws four swept walls, then two end caps.
 * SuperSymbolCommand works only from its arguments: it averages corners into two centres, decides
 * by angle tests which of two edges gives R1 and which L1, and hands the values to the inherited
 * CommandString.
 */
using NewMath.Algebra;
using NewMath.Smart3D;
using System.Globalization;

namespace NewMath.Geometry.Solids
{
    public class RectangularTorus : Body
    {

        #region " OpenGL "

        /// <summary>
        /// Every number is written with the invariant culture, so decimals use '.' whatever the
        /// machine's locale. The collected lines are joined with '\n' into one string.
        /// </summary>
        public override string ToString()
        {
            System.Collections.Generic.List<string> buffer = new System.Collections.Generic.List<string>();
            // A1 goes straight into cosine and sine, so it is used as radians here. L1 is the
            // radial width of the cross-section and L2 its height along z. R1 is the distance from
            // the sweep centre (0, R1) to the middle of the cross-section.
            double A1 = Helper.ToDouble(this.A1.NumericValue);
            double L1 = Helper.ToDouble(this.L1.NumericValue);
            double L2 = Helper.ToDouble(this.L2.NumericValue);
            double R1 = Helper.ToDouble(this.R1.NumericValue);

            buffer.Add("glPushMatrix()");
            // The 16 entries are written four per brace group as indices i, i+4, i+8, i+12 for i =
            // 0..3. Each group is therefore one row of a matrix whose array is stored column by
            // column.
            buffer.Add("glMultMatrixd( { " + TransformationMatrix[0].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[4].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[8].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[12].ToString(CultureInfo.InvariantCulture) + "} " + "{" + TransformationMatrix[1].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[5].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[9].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[13].ToString(CultureInfo.InvariantCulture) + "} " + "{" + TransformationMatrix[2].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[6].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[10].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[14].ToString(CultureInfo.InvariantCulture) + "} " + "{" + TransformationMatrix[3].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[7].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[11].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[15].ToString(CultureInfo.InvariantCulture) + "} )");

            // Colour bytes 0–255 are mapped to 0–1, e.g. r = 128 gives 128/255 ≈ 0.502.
            buffer.Add("glColor4d(" + (Color.r / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.g / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.b / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.a / 255.0).ToString(CultureInfo.InvariantCulture) + ")");

            int i;
            double angle, angle_prev;
            double x, y, x_prev, y_prev;

            // The thresholds are checked in ascending order and the first test that matches sets
            // the value: 8 below 0.1, 18 below 10, 36 below 100, otherwise 72.
            int DETAIL_LEVEL = 72;
            if (Helper.ToDouble(this.R1.NumericValue) < 0.1) DETAIL_LEVEL = 8;
            else if (Helper.ToDouble(this.R1.NumericValue) < 10) DETAIL_LEVEL = 18;
            else if (Helper.ToDouble(this.R1.NumericValue) < 100) DETAIL_LEVEL = 36;


            int DETAIL_ANGLE = DETAIL_LEVEL;
            // delta_angle is the step between consecutive cross-sections. For example, A1 = π/2
            // with R1 = 5 gives 18 steps of π/36, i.e. 5° each.
            double delta_angle = A1 / DETAIL_ANGLE;

            // Four passes draw the four walls of the cross-section as separate triangle strips
            // (mode 5, Renderer.TriangleStrip). k = 0 is the outer wall at radius R1 + L1/2 and k
            // = 1 the inner wall at R1 − L1/2. k = 2 is the face at z = +L2/2 and k = 3 the face
            // at z = −L2/2.
            for (int k = 0; k <= 3; k++)
            {

                // 450° has cosine 0 and sine 1, so every sweep starts straight below the centre
                // (0, R1). There the outer wall is at y = −L1/2 and the inner wall at y = +L1/2.
                angle = Helper.ToRad(90) + Helper.ToRad(360);
                x = System.Math.Cos(angle);
                y = System.Math.Sin(angle);

                buffer.Add("glBegin(" + 5.ToString(CultureInfo.InvariantCulture) + ")");
                // Runs DETAIL_ANGLE + 1 times so the strip has vertices at both ends of the arc;
                // the last pass (i = 0) sits at 450° − A1. Each pass emits the two vertices at the
                // current angle, then steps the angle down by delta_angle.
                for (i = DETAIL_ANGLE; i >= 0; i += -1)
                {
                    angle_prev = angle - delta_angle;
                    x_prev = System.Math.Cos(angle_prev);
                    y_prev = System.Math.Sin(angle_prev);
                    if (k == 0)
                    {
                        buffer.Add("glVertex3f(" + (x * (R1 + (L1 / 2.0))).ToString(CultureInfo.InvariantCulture) + "," + (-y * (R1 + (L1 / 2.0)) + R1).ToString(CultureInfo.InvariantCulture) + "," + (-(L2 / 2.0)).ToString(CultureInfo.InvariantCulture) + ")");
                        buffer.Add("glVertex3f(" + (x * (R1 + (L1 / 2.0))).ToString(CultureInfo.InvariantCulture) + "," + (-y * (R1 + (L1 / 2.0)) + R1).ToString(CultureInfo.InvariantCulture) + "," + ((L2 / 2.0)).ToString(CultureInfo.InvariantCulture) + ")");

                    }
                    else if (k == 1)
                    {
                        buffer.Add("glVertex3f(" + (x * (R1 - (L1 / 2.0))).ToString(CultureInfo.InvariantCulture) + "," + (-y * (R1 - (L1 / 2.0)) + R1).ToString(CultureInfo.InvariantCulture) + "," + (-(L2 / 2.0)).ToString(CultureInfo.InvariantCulture) + ")");
                        buffer.Add("glVertex3f(" + (x * (R1 - (L1 / 2.0))).ToString(CultureInfo.InvariantCulture) + "," + (-y * (R1 - (L1 / 2.0)) + R1).ToString(CultureInfo.InvariantCulture) + "," + ((L2 / 2.0)).ToString(CultureInfo.InvariantCulture) + ")");
                    }
                    else if (k == 2)
                    {
                        buffer.Add("glVertex3f(" + (x * (R1 - (L1 / 2.0))).ToString(CultureInfo.InvariantCulture) + "," + (-y * (R1 - (L1 / 2.0)) + R1).ToString(CultureInfo.InvariantCulture) + "," + ((L2 / 2.0)).ToString(CultureInfo.InvariantCulture) + ")");
                        buffer.Add("glVertex3f(" + (x * (R1 + (L1 / 2.0))).ToString(CultureInfo.InvariantCulture) + "," + (-y * (R1 + (L1 / 2.0)) + R1).ToString(CultureInfo.InvariantCulture) + "," + ((L2 / 2.0)).ToString(CultureInfo.InvariantCulture) + ")");
                    }
                    else if (k == 3)
                    {
                        buffer.Add("glVertex3f(" + (x * (R1 - (L1 / 2.0))).ToString(CultureInfo.InvariantCulture) + "," + (-y * (R1 - (L1 / 2.0)) + R1).ToString(CultureInfo.InvariantCulture) + "," + (-(L2 / 2.0)).ToString(CultureInfo.InvariantCulture) + ")");
                        buffer.Add("glVertex3f(" + (x * (R1 + (L1 / 2.0))).ToString(CultureInfo.InvariantCulture) + "," + (-y * (R1 + (L1 / 2.0)) + R1).ToString(CultureInfo.InvariantCulture) + "," + (-(L2 / 2.0)).ToString(CultureInfo.InvariantCulture) + ")");
                    }
                    // The next angle's cosine and sine are carried over, so each angle is
                    // evaluated once per pass.
                    angle = angle_prev;
                    x = x_prev;
                    y = y_prev;
                }
                buffer.Add("glEnd()");
            }
            // The caps repeat the same angle walk only to reach the two end angles. The first pass
            // (i == DETAIL_ANGLE) closes the start of the arc. The last pass (i == 1) uses the
            // *_prev values, which by then lie at 450° − A1, to close the end.
            angle = Helper.ToRad(90) + Helper.ToRad(360);
            x = System.Math.Cos(angle);
            y = System.Math.Sin(angle);
            // Runs DETAIL_ANGLE times. At i == 1, angle_prev equals the start angle minus
            // DETAIL_ANGLE · delta_angle, which is exactly A1 below the start.
            for (i = DETAIL_ANGLE; i >= 1; i += -1)
            {
                angle_prev = angle - delta_angle;
                x_prev = System.Math.Cos(angle_prev);
                y_prev = System.Math.Sin(angle_prev);
                if (i == 1)
                {
                    buffer.Add("glBegin(" + 5.ToString(CultureInfo.InvariantCulture) + ")");
                    // End cap corners are emitted inner −z, inner +z, outer −z, outer +z, the
                    // reverse winding of the start cap's first triangle.
                    buffer.Add("glVertex3f(" + (x_prev * (R1 - (L1 / 2.0))).ToString(CultureInfo.InvariantCulture) + "," + (-y_prev * (R1 - (L1 / 2.0)) + R1).ToString(CultureInfo.InvariantCulture) + "," + (-(L2 / 2.0)).ToString(CultureInfo.InvariantCulture) + ")");
                    buffer.Add("glVertex3f(" + (x_prev * (R1 - (L1 / 2.0))).ToString(CultureInfo.InvariantCulture) + "," + (-y_prev * (R1 - (L1 / 2.0)) + R1).ToString(CultureInfo.InvariantCulture) + "," + ((L2 / 2.0)).ToString(CultureInfo.InvariantCulture) + ")");
                    buffer.Add("glVertex3f(" + (x_prev * (R1 + (L1 / 2.0))).ToString(CultureInfo.InvariantCulture) + "," + (-y_prev * (R1 + (L1 / 2.0)) + R1).ToString(CultureInfo.InvariantCulture) + "," + (-(L2 / 2.0)).ToString(CultureInfo.InvariantCulture) + ")");
                    buffer.Add("glVertex3f(" + (x_prev * (R1 + (L1 / 2.0))).ToString(CultureInfo.InvariantCulture) + "," + (-y_prev * (R1 + (L1 / 2.0)) + R1).ToString(CultureInfo.InvariantCulture) + "," + ((L2 / 2.0)).ToString(CultureInfo.InvariantCulture) + ")");
                    buffer.Add("glEnd()");
                }
                else if (i == DETAIL_ANGLE)
                {
                    buffer.Add("glBegin(" + 5.ToString(CultureInfo.InvariantCulture) + ")");
                    // Start cap is a four-vertex strip, i.e. two triangles covering the rectangle,
                    // in the order inner −z, outer −z, inner +z, outer +z.
                    buffer.Add("glVertex3f(" + (x * (R1 - (L1 / 2.0))).ToString(CultureInfo.InvariantCulture) + "," + (-y * (R1 - (L1 / 2.0)) + R1).ToString(CultureInfo.InvariantCulture) + "," + (-(L2 / 2.0)).ToString(CultureInfo.InvariantCulture) + ")");
                    buffer.Add("glVertex3f(" + (x * (R1 + (L1 / 2.0))).ToString(CultureInfo.InvariantCulture) + "," + (-y * (R1 + (L1 / 2.0)) + R1).ToString(CultureInfo.InvariantCulture) + "," + (-(L2 / 2.0)).ToString(CultureInfo.InvariantCulture) + ")");
                    buffer.Add("glVertex3f(" + (x * (R1 - (L1 / 2.0))).ToString(CultureInfo.InvariantCulture) + "," + (-y * (R1 - (L1 / 2.0)) + R1).ToString(CultureInfo.InvariantCulture) + "," + ((L2 / 2.0)).ToString(CultureInfo.InvariantCulture) + ")");
                    buffer.Add("glVertex3f(" + (x * (R1 + (L1 / 2.0))).ToString(CultureInfo.InvariantCulture) + "," + (-y * (R1 + (L1 / 2.0)) + R1).ToString(CultureInfo.InvariantCulture) + "," + ((L2 / 2.0)).ToString(CultureInfo.InvariantCulture) + ")");
                    buffer.Add("glEnd()");
                }
                angle = angle_prev;
                x = x_prev;
                y = y_prev;
            }

            buffer.Add("glPopMatrix()");

            return string.Join("\n", buffer.ToArray());
        }

        #endregion

        #region static functions to create super symbols

        /// <summary>
        /// Create a plain text command for super
        /// </summary>
        public static string SuperSymbolCommand(Smart3D.Aspects aspect, Vector3D[] pointsA, Vector3D point1, Vector3D point2, Vector3D point3, Vector3D point4, double[] rotationEuler, double endAngle)
        {
            // Both centres are plain averages of four corners rounded to 4 decimals:
            // point1..point4 give circleCenter, and pointsA[0..3] give circleCenter2. pointsA must
            // therefore hold at least four points.
            Vector3D circleCenter = new Vector3D();
            Vector3D circleCenter2 = new Vector3D();

            double R1 = 0;
            double L1 = 0;

            circleCenter.X = System.Math.Round((point1.X + point2.X + point3.X + point4.X) / 4, 4);
            circleCenter.Y = System.Math.Round((point1.Y + point2.Y + point3.Y + point4.Y) / 4, 4);
            circleCenter.Z = System.Math.Round((point1.Z + point2.Z + point3.Z + point4.Z) / 4, 4);

            circleCenter2.X = System.Math.Round((pointsA[0].X + pointsA[1].X + pointsA[2].X + pointsA[3].X) / 4, 4);
            circleCenter2.Y = System.Math.Round((pointsA[0].Y + pointsA[1].Y + pointsA[2].Y + pointsA[3].Y) / 4, 4);
            circleCenter2.Z = System.Math.Round((pointsA[0].Z + pointsA[1].Z + pointsA[2].Z + pointsA[3].Z) / 4, 4);

            // a and b are two adjacent edges of the pointsA quadrilateral; a2 runs between the two
            // centres.
            Vector3D a = new Vector3D(pointsA[0], pointsA[1]);
            Vector3D b = new Vector3D(pointsA[1], pointsA[2]);

            Vector3D a2 = new Vector3D(circleCenter, circleCenter2);

            // Picks the edge that is parallel or antiparallel to a2 (angle below 0.01, or in the
            // 3.13–3.15 window around π) while the other edge is perpendicular to a2 (1.56–1.58,
            // around π/2). The parallel edge's length becomes R1 and the perpendicular edge's
            // length L1. The else-if is the same test with a and b swapped.
            if (((a2.AngleTo(a) < 0.01) || ((a2.AngleTo(a) < 3.15) && (a2.AngleTo(a) > 3.13))) && ((a2.AngleTo(b) > 1.56) && (a2.AngleTo(b) < 1.58)))
            {
                R1 = a.Magnitude;
                L1 = b.Magnitude;
            }
            else if (((a2.AngleTo(b) < 0.01) || ((a2.AngleTo(b) < 3.15) && (a2.AngleTo(b) > 3.13))) && ((a2.AngleTo(a) > 1.56) && (a2.AngleTo(a) < 1.58)))
            {
                R1 = b.Magnitude;
                L1 = a.Magnitude;
            }

            // R1 stays 0 when neither orientation test passes, or when the chosen edge has zero
            // length; then the fallback text is returned instead of a command.
            if (R1 != 0)
            {
                double[] arguments = new double[10];

                // Slot order: end angle in degrees, R1, L1, the distance between the two centres,
                // the three Euler angles converted to degrees, then circleCenter2 as the position.
                arguments[0] = Helper.ToDeg(endAngle);

                arguments[1] = R1;
                arguments[2] = L1;
                arguments[3] = new Vector3D(circleCenter, circleCenter2).Magnitude;
                arguments[4] = Helper.ToDeg(rotationEuler[0]);
                arguments[5] = Helper.ToDeg(rotationEuler[1]);
                arguments[6] = Helper.ToDeg(rotationEuler[2]);
                arguments[7] = circleCenter2.X;
                arguments[8] = circleCenter2.Y;
                arguments[9] = circleCenter2.Z;

                return CommandString(aspect.ToString() + " PlaceRectangularTorus", ref arguments);
            }
            else
            {
                // The returned line starts with a single quote, the same prefix Shape puts on its
                // colour line.
                return "'Element Type: Surface (19), Unknown Fingerprint: ";
            }

        }

        #endregion
    }
}
