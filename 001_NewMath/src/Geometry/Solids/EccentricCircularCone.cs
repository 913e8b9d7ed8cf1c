/*
 * Builds a circular cone frustum whose two end rings can be tilted and shifted against each other.
 * ToString emits OpenGL-style text inside a push/pop of the body's transform. In it, a triangle
 * strip joins the ring of radius D1/2 centred at the origin to the ring of radius D2/2 centred at
 * (L1, -b, -A), and one triangle fan closes each ring. SuperSymbolCommand works from its arguments
 * alone: it takes the axis from a quaternion, splits the offset between two points into along-axis
 * and across-axis parts, and encodes the axis as angles in a 13-value command.
 */
using NewMath.Algebra;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace NewMath.Geometry.Solids
{
    public class EccentricCircularCone : Body
    {
        public override string ToString()
        {
            List<string> Result = new List<string>();
            double A1Value = Helper.ToDouble(this.A1.NumericValue);
            double A2Value = Helper.ToDouble(this.A2.NumericValue);
            double L1Value = Helper.ToDouble(this.L1.NumericValue);
            double L2Value = Helper.ToDouble(this.L2.NumericValue);
            double L3Value = Helper.ToDouble(this.L3.NumericValue);

            double Radius1 = Helper.ToDouble(this.D1.NumericValue) / 2d;
            double Radius2 = Helper.ToDouble(this.D2.NumericValue) / 2d;
            double A;
            double b;

            // The segment count follows D1 alone, with the same thresholds as the cylinder (8, 18,
            // 36 or 72), so D2 never changes it.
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

            Result.Add("glMultMatrixd({" + Math.Round(this.TransformationMatrix[0], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(this.TransformationMatrix[4], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(this.TransformationMatrix[8], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(this.TransformationMatrix[12], 4).ToString(CultureInfo.InvariantCulture) + "}{" + Math.Round(this.TransformationMatrix[1], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(this.TransformationMatrix[5], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(this.TransformationMatrix[9], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(this.TransformationMatrix[13], 4).ToString(CultureInfo.InvariantCulture) + "}{" + Math.Round(this.TransformationMatrix[2], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(this.TransformationMatrix[6], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(this.TransformationMatrix[10], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(this.TransformationMatrix[14], 4).ToString(CultureInfo.InvariantCulture) + "}{" + Math.Round(this.TransformationMatrix[3], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(this.TransformationMatrix[7], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(this.TransformationMatrix[11], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(this.TransformationMatrix[15], 4).ToString(CultureInfo.InvariantCulture) + "})");
            Result.Add("glColor4d(" + (this.Color.r / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (this.Color.g / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (this.Color.b / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (this.Color.a / 255.0).ToString(CultureInfo.InvariantCulture) + ")");

            // A and b place the far ring's centre at (L1, -b, -A). For example, R1 = 10, R2 = 5,
            // L2 = 2 and L3 = 3 give b = 3 and A = 2, so the centre is (L1, -3, -2). With L2 = L3
            // = R1 - R2 it lies on the X axis.
            A = Radius1 - Radius2 - L3Value;
            b = Radius1 - Radius2 - L2Value;

            Result.Add("glBegin(5)");
            // All three loops run from i = Sections down to 0, so each ring closes on itself. A
            // ring point is cos θ·R along Y plus sin θ·R along (sin A, 0, cos A). A1 and A2 go
            // straight into Math.Sin and Math.Cos, so they are radians, and A1 = 0 puts the near
            // ring in the Y-Z plane.
            for (int i = Sections; i >= 0; i += -1)
            {
                Result.Add("glVertex3f(" + (Math.Sin((double)i / Sections * 2 * Math.PI) * Radius1 * Math.Sin(A1Value)).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos((double)i / Sections * 2 * Math.PI) * Radius1).ToString(CultureInfo.InvariantCulture) + "," + (Math.Sin((double)i / Sections * 2 * Math.PI) * Radius1 * Math.Cos(A1Value)).ToString(CultureInfo.InvariantCulture) + ")");
                Result.Add("glVertex3f(" + (Math.Sin((double)i / Sections * 2 * Math.PI) * Radius2 * Math.Sin(A2Value) + L1Value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos((double)i / Sections * 2 * Math.PI) * Radius2 - b).ToString(CultureInfo.InvariantCulture) + "," + (Math.Sin((double)i / Sections * 2 * Math.PI) * Radius2 * Math.Cos(A2Value) - A).ToString(CultureInfo.InvariantCulture) + ")");
            }
            Result.Add("glEnd()");

            Result.Add("glBegin(6)");
            Result.Add("glVertex3f(0, 0, 0)");
            for (int i = Sections; i >= 0; i += -1)
            {
                // Negating X and Z gives angle -θ on the same circle, so this cap walks the near
                // ring in the opposite direction to the wall.
                Result.Add("glVertex3f(" + (-Math.Sin((double)i / Sections * 2 * Math.PI) * Radius1 * Math.Sin(A1Value)).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos((double)i / Sections * 2 * Math.PI) * Radius1).ToString(CultureInfo.InvariantCulture) + "," + (-Math.Sin((double)i / Sections * 2 * Math.PI) * Radius1 * Math.Cos(A1Value)).ToString(CultureInfo.InvariantCulture) + ")");
            }
            Result.Add("glEnd()");


            Result.Add("glBegin(6)");
            // The rim reuses the wall's far-ring formula exactly, so the cap edge meets the
            // strip's vertices.
            Result.Add("glVertex3f(" + L1Value.ToString(CultureInfo.InvariantCulture) + "," + (-b).ToString(CultureInfo.InvariantCulture) + "," + (-A).ToString(CultureInfo.InvariantCulture) + ")");
            for (int i = Sections; i >= 0; i += -1)
            {
                Result.Add("glVertex3f(" + (Math.Sin((double)i / Sections * 2 * Math.PI) * Radius2 * Math.Sin(A2Value) + L1Value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos((double)i / Sections * 2 * Math.PI) * Radius2 - b).ToString(CultureInfo.InvariantCulture) + "," + (Math.Sin((double)i / Sections * 2 * Math.PI) * Radius2 * Math.Cos(A2Value) - A).ToString(CultureInfo.InvariantCulture) + ")");
            }
            Result.Add("glEnd()");

            Result.Add("glPopMatrix()");

            return string.Join("\n", Result);
        }

        /// <summary>
        /// The param layout is: [2] and [3] the two diameters, [4] the length along the axis, [5]
        /// the radius difference, [6] that difference minus the across-axis shift, [7] the spin
        /// angle, [8] and [9] the axis elevation and azimuth in degrees, and [10..12] point1.
        /// </summary>
        public static string SuperSymbolCommand(Smart3D.Aspects aspect, double radius1, double radius2, QuaternionD boundQuad, Vector3D point1, Vector3D point2)
        {
            var m = boundQuad.Convert2Rot();
            // The third column of the rotation matrix serves as the cone axis.
            var orientVec = new Vector3D(m[0, 2], m[1, 2], m[2, 2]);
            var offset = new Vector3D(point1, point2);
            // Flipping an axis that points more than 90° from the offset keeps spin_angle at 90°
            // or less, so the along-axis length written to param[4] does not go negative.
            if (offset.AngleTo(orientVec) > Helper.ToRad(90))
            {
                orientVec = -orientVec;
            }
            var spin_angle = offset.AngleTo(orientVec);
            if (double.IsNaN(spin_angle))
                spin_angle = 0;

            // For example, |offset| = 10 and spin_angle = 30° give top_offset = 5 and param[4] =
            // 8.66.
            var top_offset = Math.Sin(spin_angle) * offset.Magnitude;

            var param = new double[13];
            param[2] = radius1 * 2;
            // Diameters under 0.0001 are written as 0.001, never as zero.
            if (param[2] < 0.0001) { param[2] = 1.0 / 1000.0; }
            else { param[1] = Helper.ToDeg(0); }
            
            param[3] = radius2 * 2;
            if (param[3] < 0.0001) { param[3] = 1.0 / 1000.0; }
            else { param[0] = Helper.ToDeg(0); }
            param[4] = Math.Round(Math.Cos(spin_angle) * offset.Magnitude, 3);
            param[5] = radius1 - radius2;
            // For example, r1 = 10, r2 = 5 and top_offset = 5 give param[5] = 5 and param[6] = 0.
            param[6] = Math.Round(radius1 - radius2 - top_offset, 3);

            // The axis counts as vertical when X and Y both round to 0.00. Elevation is then -90
            // for +Z and +90 for -Z, which is what the general formula gives for (0,0,±1), and
            // azimuth is pinned to 0.
            if (Math.Round(orientVec.Y, 2) == 0 && Math.Round(orientVec.X, 2) == 0)
            {
                // Under 0.01 rad (about 0.57°) the offset counts as lying on the axis, so the spin
                // stays 0.
                if (spin_angle < 0.01)
                {
                    param[7] = 0;
                }
                else
                {
                    param[7] = Helper.ToDeg(Math.Atan2(offset.Y, offset.X * Math.Sign(orientVec.Z)));
                }

                param[9] = 0;
                param[8] = -90 * Math.Sign(orientVec.Z);
            }
            else
            {
                if (spin_angle < 0.01)
                {
                    param[7] = 0;
                }
                else
                {
                    var unitVector = new Vector3D(0, 0, -1);
                    var crossVector = orientVec * unitVector;
                    var crossVector2 = orientVec * offset;
                    // param[7] is the angle between the two products, negated when their cross
                    // product points 0.01 rad or more away from the axis.
                    if (orientVec.AngleTo(crossVector * crossVector2) >= 0.01)
                    {
                        param[7] = -Helper.ToDeg(crossVector.AngleTo(crossVector2));
                    }
                    else
                    {
                        param[7] = Helper.ToDeg(crossVector.AngleTo(crossVector2));
                    }
                }
                // For example, the axis (0,1,0) gives param[8] = 0 and param[9] = 90.
                param[8] = Helper.ToDeg(Math.Atan2(-orientVec.Z, Math.Sqrt(Math.Pow(orientVec.X, 2) + Math.Pow(orientVec.Y, 2))));
                param[9] = Helper.ToDeg(Math.Atan2(orientVec.Y, orientVec.X));
            }

            param[10] = point1.X;
            param[11] = point1.Y;
            param[12] = point1.Z;

            return Body.CommandString($"{aspect.ToString()} PlaceEccentricCircularCone", ref param);
        }
        
    }
}
