/*
 * Renders a sphere of diameter D1 as OpenGL-style text, inside a push/pop pair with the body's
 * TransformationMatrix and colour. The surface is cut into latitude bands from −90° to +90°, each
 * drawn as one primitive. Inner bands are triangle strips alternating vertices of the two rings
 * that bound the band. The two polar bands are triangle fans starting at the pole. Both the band
 * count and the vertices per ring grow with D1.
 */
using NewMath.Algebra;
using System.Globalization;

namespace NewMath.Geometry.Solids
{
    public class Sphere : Body
    {
        public override string ToString()
        {
            System.Collections.Generic.List<string> buffer = new System.Collections.Generic.List<string>();

            // Latitude runs from −90° to +90° in radians. Longitude starts at −90°, and arcAngle
            // becomes −450°, so each ring sweeps a full −360°.
            double startAngle = -Helper.ToRad(90);
            double endAngle = Helper.ToRad(90);
            double arcAngle = Helper.ToRad(360.0);
            double startAngle2 = -Helper.ToRad(90);
            // xLength is negative, so −x1·xLength and y1·xLength give x1·D1/2 and −y1·D1/2. Every
            // vertex therefore lies at distance D1/2 from the origin, with the poles on the x
            // axis.
            double xLength = -Helper.ToDouble(this.D1.NumericValue) / 2.0;
            double yLength = Helper.ToDouble(this.D1.NumericValue) / 2.0;
            arcAngle = -(arcAngle + Helper.ToRad(90));

            buffer.Add("glPushMatrix()");
            buffer.Add("glMultMatrixd( { " + TransformationMatrix[0].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[4].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[8].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[12].ToString(CultureInfo.InvariantCulture) + "} " + "{" + TransformationMatrix[1].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[5].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[9].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[13].ToString(CultureInfo.InvariantCulture) + "} " + "{" + TransformationMatrix[2].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[6].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[10].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[14].ToString(CultureInfo.InvariantCulture) + "} " + "{" + TransformationMatrix[3].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[7].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[11].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[15].ToString(CultureInfo.InvariantCulture) + "} )");

            buffer.Add("glColor4d(" + (Color.r / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.g / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.b / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.a / 255.0).ToString(CultureInfo.InvariantCulture) + ")");

            int DETAIL_LEVEL = 72;
            // As in the other primitives, the first matching test wins: 8 below 0.1, 18 below 10,
            // 36 below 100, otherwise 72.
            if (Helper.ToDouble(this.D1.NumericValue) < 0.1) DETAIL_LEVEL = 8;
            else if (Helper.ToDouble(this.D1.NumericValue) < 10) DETAIL_LEVEL = 18;
            else if (Helper.ToDouble(this.D1.NumericValue) < 100) DETAIL_LEVEL = 36;
            int DETAIL_ANGLE = DETAIL_LEVEL;

            // DETAIL_LEVEL / 36.0 scales the 18 bands of 180 degrees of latitude, giving 4, 9, 18
            // or 36 bands.
            int DETAIL_ANGLE2 = System.Convert.ToInt32((Helper.ToDeg(endAngle - startAngle) / 10) * (DETAIL_LEVEL / 36.0));
            if (DETAIL_ANGLE < 0) DETAIL_ANGLE = -DETAIL_ANGLE;
            for (int i = 0; i <= (DETAIL_ANGLE2 - 1); i++)
            {
                // angle1 and angle2 bound band i, e.g. with 4 bands (D1 < 0.1) band 1 spans −45°
                // to 0°.
                double angle1 = startAngle + (i * (endAngle - startAngle) / DETAIL_ANGLE2);
                double angle2 = startAngle + ((i + 1) * (endAngle - startAngle) / DETAIL_ANGLE2);

                double c1 = System.Math.Sin(angle1);
                double d1 = System.Math.Cos(angle1);
                double c2 = System.Math.Sin(angle2);
                double d2 = System.Math.Cos(angle2);

                // Inner bands are strips alternating ring 1 and ring 2 vertices. j runs to
                // DETAIL_ANGLE + 1, so the last pair repeats the first longitude and closes the
                // ring.
                if ((i != 0) && (i != DETAIL_ANGLE2 - 1))
                {
                    buffer.Add("glBegin(" + 5.ToString(CultureInfo.InvariantCulture) + ")");
                    for (int j = 1; j <= DETAIL_ANGLE + 1; j++)
                    {
                        double angleRad = startAngle2 + ((j - 1) * (arcAngle - startAngle2) / DETAIL_ANGLE);

                        double cosA = System.Math.Cos(angleRad);
                        double sinA = System.Math.Sin(angleRad);

                        double x1 = d1 * cosA;
                        double y1 = d1 * sinA;

                        buffer.Add("glVertex3f(" + (c1 * yLength).ToString(CultureInfo.InvariantCulture) + "," + (-x1 * xLength).ToString(CultureInfo.InvariantCulture) + "," + (y1 * xLength).ToString(CultureInfo.InvariantCulture) + ")");

                        double x2 = d2 * cosA;
                        double y2 = d2 * sinA;

                        buffer.Add("glVertex3f(" + (c2 * yLength).ToString(CultureInfo.InvariantCulture) + "," + (-x2 * xLength).ToString(CultureInfo.InvariantCulture) + "," + (y2 * xLength).ToString(CultureInfo.InvariantCulture) + ")");
                    }
                }
                else
                {

                    // Polar bands use mode 6 (Renderer.TriangleFan). At a pole the cosine is about
                    // 0, so that whole ring collapses onto the pole. The pole is emitted once, at
                    // j == 1, as the fan's centre, followed by every vertex of the other ring.
                    buffer.Add("glBegin(" + 6.ToString(CultureInfo.InvariantCulture) + ")");
                    // The last band's pole is ring 2 at +90°, giving about (D1/2, 0, 0); the first
                    // band's pole is ring 1 at −90°, giving about (−D1/2, 0, 0).
                    if (i == (DETAIL_ANGLE2 - 1))
                    {
                        for (int j = 1; j <= DETAIL_ANGLE + 1; j++)
                        {
                            double angleRad = startAngle2 + ((j - 1) * (arcAngle - startAngle2) / DETAIL_ANGLE);

                            double cosA = System.Math.Cos(angleRad);
                            double sinA = System.Math.Sin(angleRad);

                            double x2 = d2 * cosA;
                            double y2 = d2 * sinA;

                            if (j == 1)
                            {
                                buffer.Add("glVertex3f(" + (c2 * yLength).ToString(CultureInfo.InvariantCulture) + "," + (-x2 * xLength).ToString(CultureInfo.InvariantCulture) + "," + (y2 * xLength).ToString(CultureInfo.InvariantCulture) + ")");
                            }
                            double x1 = d1 * cosA;
                            double y1 = d1 * sinA;
                            buffer.Add("glVertex3f(" + (c1 * yLength).ToString(CultureInfo.InvariantCulture) + "," + (-x1 * xLength).ToString(CultureInfo.InvariantCulture) + "," + (y1 * xLength).ToString(CultureInfo.InvariantCulture) + ")");
                        }
                    }
                    else
                    {
                        for (int j = 1; j <= DETAIL_ANGLE + 1; j++)
                        {
                            double angleRad = startAngle2 + ((j - 1) * (arcAngle - startAngle2) / DETAIL_ANGLE);

                            double cosA = System.Math.Cos(angleRad);
                            double sinA = System.Math.Sin(angleRad);

                            double x1 = d1 * cosA;
                            double y1 = d1 * sinA;
                            if (j == 1)
                            {
                                buffer.Add("glVertex3f(" + (c1 * yLength).ToString(CultureInfo.InvariantCulture) + "," + (-x1 * xLength).ToString(CultureInfo.InvariantCulture) + "," + (y1 * xLength).ToString(CultureInfo.InvariantCulture) + ")");
                            }
                            double x2 = d2 * cosA;
                            double y2 = d2 * sinA;
                            buffer.Add("glVertex3f(" + (c2 * yLength).ToString(CultureInfo.InvariantCulture) + "," + (-x2 * xLength).ToString(CultureInfo.InvariantCulture) + "," + (y2 * xLength).ToString(CultureInfo.InvariantCulture) + ")");
                        }
                    }

                }
                buffer.Add("glEnd()");
            }
            buffer.Add("glPopMatrix()");

            return string.Join("\n", buffer.ToArray());
        }
    }
}
