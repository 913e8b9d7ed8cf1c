/*
 * Renders part of a sphere-like surface as OpenGL-style text and builds the placement command for
 * it. ToString sweeps latitude from A1 to A2 and longitude over A3, using R1 along the x axis and
 * D1/2 across it. Every band is a triangle strip, with no polar fans. SuperSymbolCommand turns a
 * direction vector into Z and Y rotation angles in degrees and passes them to the inherited
 * CommandString, together with the axes, angles and origin point.
 */
using NewMath.Algebra;
using NewMath.Smart3D;
using System.Globalization;

namespace NewMath.Geometry.Solids
{
    public class SphericalSegment : Body
    {
        #region " OpenGl "

        public override string ToString()
        {
            System.Collections.Generic.List<string> buffer = new System.Collections.Generic.List<string>();
            // A1, A2 and A3 go straight into sine and cosine, so they are used as radians here.
            double startAngle = Helper.ToDouble(this.A1.NumericValue);
            double endAngle = Helper.ToDouble(this.A2.NumericValue);
            double arcAngle = Helper.ToDouble( this.A3.NumericValue);
            double startAngle2 = -Helper.ToRad(90);
            int i;
            double j, k;
            double x, y;
            int DETAIL_ANGLE2;
            int DETAIL_ANGLE;
            double z = -Helper.ToDouble(this.D1.NumericValue) / 2;
            double y_length = Helper.ToDouble(this.R1.NumericValue);
            // Longitude runs from −90° to −(A3 + 90°), a sweep of A3 in the negative direction.
            arcAngle = -(arcAngle + Helper.ToRad(90));

            buffer.Add("glPushMatrix()");
            buffer.Add("glMultMatrixd( { " + TransformationMatrix[0].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[4].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[8].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[12].ToString(CultureInfo.InvariantCulture) + "} " + "{" + TransformationMatrix[1].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[5].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[9].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[13].ToString(CultureInfo.InvariantCulture) + "} " + "{" + TransformationMatrix[2].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[6].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[10].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[14].ToString(CultureInfo.InvariantCulture) + "} " + "{" + TransformationMatrix[3].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[7].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[11].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[15].ToString(CultureInfo.InvariantCulture) + "} )");

            buffer.Add("glColor4d(" + (Color.r / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.g / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.b / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.a / 255.0).ToString(CultureInfo.InvariantCulture) + ")");

            int DETAIL_LEVEL = 72;
            if (Helper.ToDouble(this.D1.NumericValue) < 0.1) DETAIL_LEVEL = 8;
            else if (Helper.ToDouble(this.D1.NumericValue) < 10) DETAIL_LEVEL = 18;
            else if (Helper.ToDouble(this.D1.NumericValue) < 100) DETAIL_LEVEL = 36;
            DETAIL_ANGLE = DETAIL_LEVEL;
            // The band count scales the latitude span in degrees. A 90° span with D1 = 50 (level
            // 36) gives 9 bands. With D1 = 5 (level 18) it gives 4.5, which Convert.ToInt32 rounds
            // to even as 4. Math.Max keeps at least one band, so a zero span still divides by 1.
            DETAIL_ANGLE2 = System.Math.Max(1, System.Convert.ToInt32((Helper.ToDeg(System.Math.Abs(endAngle - startAngle)) / 10) * (DETAIL_LEVEL / 36.0)));
            if (DETAIL_ANGLE < 0) DETAIL_ANGLE = -DETAIL_ANGLE;
            for (i = 0; i <= (DETAIL_ANGLE2 - 1); i++)
            {
                // j and k are the two latitudes bounding band i; when A2 < A1 the bands step
                // downward.
                j = startAngle + (i * (endAngle - startAngle) / DETAIL_ANGLE2);
                k = startAngle + ((i + 1) * (endAngle - startAngle) / DETAIL_ANGLE2);

                var c1 = System.Math.Sin(j);
                var d1 = System.Math.Cos(j);
                var c2 = System.Math.Sin(k);
                double d2 = System.Math.Cos(k);

                buffer.Add("glBegin(" + 5.ToString(CultureInfo.InvariantCulture) + ")");
                // Each longitude step emits the ring at k first, then the ring at j. DETAIL_ANGLE
                // + 1 steps end the strip exactly at the final longitude.
                for (int i2 = 1; i2 <= DETAIL_ANGLE + 1; i2++)
                {
                    double bf = startAngle2 + ((i2 - 1) * (arcAngle - startAngle2) / DETAIL_ANGLE);
                    var d = System.Math.Cos(bf);
                    var c = System.Math.Sin(bf);
                    x = d2 * d;
                    y = d2 * c;
                    // The x coordinate scales with R1, while the other two scale with D1/2 (z is
                    // −D1/2 and is negated again). The surface is a sphere only when R1 equals
                    // D1/2.
                    buffer.Add("glVertex3f(" + (c2 * y_length).ToString(CultureInfo.InvariantCulture) + "," + (-x * z).ToString(CultureInfo.InvariantCulture) + "," + (y * z).ToString(CultureInfo.InvariantCulture) + ")");
                    x = d1 * d;
                    y = d1 * c;
                    buffer.Add("glVertex3f(" + (c1 * y_length).ToString(CultureInfo.InvariantCulture) + "," + (-x * z).ToString(CultureInfo.InvariantCulture) + "," + (y * z).ToString(CultureInfo.InvariantCulture) + ")");
                }
                buffer.Add("glEnd()");
            }
            buffer.Add("glPopMatrix()");

            return string.Join("\n",buffer.ToArray());
        }

        #endregion

        #region static functions to create super symbols

        /// <summary>
        /// Create a plain text command for super
        /// </summary>
        public static string SuperSymbolCommand(Aspects aspect, double axis1, double axis2, double angle, double angle2, double angle3, Vector3D direction, Vector3D point1)
        {
            // delta is the length of the direction's XY projection. direction is expected to be a
            // unit vector: Acos of delta then gives the elevation, and values above 1 make
            // Math.Acos return NaN.
            double delta = System.Math.Sqrt(direction.X * direction.X + direction.Y * direction.Y);
            double newXAngle = 0;
            double newYAngle;
            double newZAngle = 0;

            // A near-vertical direction gets ±90° by the sign of Z (0 when Z is 0) and keeps a Z
            // angle of 0.
            if (delta < 0.00001)
            {
                newYAngle = 90 * System.Math.Sign(direction.Z);
            }
            else
            {
                newYAngle = Helper.ToDeg(System.Math.Acos(delta)) * System.Math.Sign(direction.Z);
                if ((System.Math.Abs(direction.X) < 0.00001))
                {
                    // With X about 0, the direction points along ±Y, giving ±90° (0 when Y is also
                    // 0).
                    newZAngle = (90) * System.Math.Sign(direction.Y);
                }
                else
                {
                    // Atan only covers −90° to 90°, so (1 − sign X)·90 adds 180° when X is
                    // negative and nothing when it is positive. E.g. (−0.7, 0.7, 0) gives −45° +
                    // 180° = 135°.
                    newZAngle = Helper.ToDeg(System.Math.Atan(direction.Y / direction.X)) + (1 - System.Math.Sign(direction.X)) * 90;
                }
            }

            double[] arguments = new double[11];
            // Slots: the three angles as given, axis1 doubled, axis2, the X angle (always 0 here),
            // the negated Y angle, the Z angle, then point1 as the position.
            arguments[0] = angle;
            arguments[1] = angle2;
            arguments[2] = angle3;
            arguments[3] = axis1 * 2;
            arguments[4] = axis2;
            arguments[5] = newXAngle;
            arguments[6] = -newYAngle;
            arguments[7] = newZAngle;
            arguments[8] = point1.X;
            arguments[9] = point1.Y;
            arguments[10] = point1.Z;

            return CommandString(aspect.ToString() + " PlaceSphericalSegment", ref arguments);
        }

        #endregion

    }
}
