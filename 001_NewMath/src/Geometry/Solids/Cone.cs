/*
 * Renders a truncated cone as newline-joined OpenGL-style text. Its axis runs along local x from
 * 0, where the diameter is D1, to L1, where the diameter is D2. The side is one triangle strip of
 * paired near and far ring points, and each end is closed by a triangle fan (glBegin(6)) around
 * its centre. The number of ring sections grows with D1, so small parts get fewer vertices.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace NewMath.Geometry.Solids
{
    public class Cone : Body
	{
		public override string ToString()
		{
			List<string> list = new List<string>();
			int sections = 72;
			// Sections step with D1: below 0.1 gives 8, below 10 gives 18, below 100 gives 36, and
			// anything else gives 72. For example, D1 = 5 gives 18 sections, a 20 degree step.
			if (Helper.ToDouble(D1.NumericValue) < 0.1)
			{
				sections = 8;
			}
			else if (Helper.ToDouble(D1.NumericValue) < 10.0)
			{
				sections = 18;
			}
			else if (Helper.ToDouble(D1.NumericValue) < 100.0)
			{
				sections = 36;
			}
			list.Add("glPushMatrix()");
			// Unlike Box, these values are not rounded; they are written with the invariant culture.
			list.Add("glMultMatrixd( { " + TransformationMatrix[0].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[4].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[8].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[12].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[1].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[5].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[9].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[13].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[2].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[6].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[10].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[14].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[3].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[7].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[11].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[15].ToString(CultureInfo.InvariantCulture) + "} )");
			list.Add("glColor4d(" + (Color.r / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.g / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.b / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.a / 255.0).ToString(CultureInfo.InvariantCulture) + ")");
			double length = Helper.ToDouble(L1.NumericValue);
			double radius1 = Helper.ToDouble(D1.NumericValue) / 2.0;
			double radius2 = Helper.ToDouble(D2.NumericValue) / 2.0;
			list.Add("glBegin(5)");
			// The loop runs to sections inclusive, so the strip closes the seam.
			for (int i = 0; i <= sections; i++)
			{
				// angle1 and angle2 are equal, so each near point is joined to the far point at
				// the same angle; with 18 sections the strip has 19 pairs, or 38 vertices.
				double angle1 = (double)i / (double)sections * 2.0 * Math.PI;
				double angle2 = (double)i / (double)sections * 2.0 * Math.PI;
				double nearY = Math.Cos(angle1) * radius1;
				double nearZ = Math.Sin(angle1) * radius1;
				double farY = Math.Cos(angle2) * radius2;
				list.Add("glVertex3f(0," + nearY.ToString(CultureInfo.InvariantCulture) + "," + nearZ.ToString(CultureInfo.InvariantCulture) + ")");
				list.Add("glVertex3f(" + length.ToString(CultureInfo.InvariantCulture) + "," + farY.ToString(CultureInfo.InvariantCulture) + "," + (Math.Sin(angle2) * radius2).ToString(CultureInfo.InvariantCulture) + ")");
			}
			list.Add("glEnd()");
			// The near cap uses -sin for z, which reverses its winding relative to the far cap,
			// whose ring uses +sin.
			list.Add("glBegin(6)");
			list.Add("glVertex3f(0,0,0)");
			for (int i = 0; i <= sections; i++)
			{
				double y = Math.Cos((double)i / (double)sections * 2.0 * Math.PI) * radius1;
				list.Add("glVertex3f(0," + y.ToString(CultureInfo.InvariantCulture) + "," + (-Math.Sin((double)i / (double)sections * 2.0 * Math.PI) * radius1).ToString(CultureInfo.InvariantCulture) + ")");
			}
			list.Add("glEnd()");
			list.Add("glBegin(6)");
			list.Add("glVertex3f(" + length.ToString(CultureInfo.InvariantCulture) + ",0,0)");
			for (int i = 0; i <= sections; i++)
			{
				// The far ring starts one step past angle zero, and its last vertex, at sections +
				// 1 steps, repeats the first, so the fan still closes the full circle.
				double y = Math.Cos((double)(i + 1) / (double)sections * 2.0 * Math.PI) * radius2;
				list.Add("glVertex3f(" + length.ToString(CultureInfo.InvariantCulture) + "," + y.ToString(CultureInfo.InvariantCulture) + "," + (Math.Sin((double)(i + 1) / (double)sections * 2.0 * Math.PI) * radius2).ToString(CultureInfo.InvariantCulture) + ")");
			}
			list.Add("glEnd()");
			list.Add("glPopMatrix()");
			return string.Join("\n", list.ToArray());
		}
	}
}
