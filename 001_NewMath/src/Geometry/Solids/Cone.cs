using System;
using System.Collections.Generic;
using System.Globalization;

namespace NewMath.Geometry.Solids
{
    /// <summary>
    /// A frustum along X from a D1 circle at x = 0 to a D2 circle at x = L1. The segment count
    /// grows with D1: 8 below 0.1, 18 below 10, 36 below 100, otherwise 72.
    /// </summary>
    public class Cone : Body
	{
		public override string ToString()
		{
			List<string> list = new List<string>();
			int num = 72;
			if (Helper.ToDouble(D1.NumericValue) < 0.1)
			{
				num = 8;
			}
			else if (Helper.ToDouble(D1.NumericValue) < 10.0)
			{
				num = 18;
			}
			else if (Helper.ToDouble(D1.NumericValue) < 100.0)
			{
				num = 36;
			}
			list.Add("glPushMatrix()");
			// Unlike Box, these values are not rounded; they are written with the invariant culture.
			list.Add("glMultMatrixd( { " + TransformationMatrix[0].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[4].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[8].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[12].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[1].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[5].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[9].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[13].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[2].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[6].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[10].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[14].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[3].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[7].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[11].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[15].ToString(CultureInfo.InvariantCulture) + "} )");
			list.Add("glColor4d(" + (Color.r / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.g / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.b / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.a / 255.0).ToString(CultureInfo.InvariantCulture) + ")");
			double num2 = Helper.ToDouble(L1.NumericValue);
			double num3 = Helper.ToDouble(D1.NumericValue) / 2.0;
			double num4 = Helper.ToDouble(D2.NumericValue) / 2.0;
			list.Add("glBegin(5)");
			int num5 = num;
			// The loop runs to num inclusive, so the strip closes the seam.
			for (int i = 0; i <= num5; i++)
			{
				double num6 = (double)i / (double)num * 2.0 * Math.PI;
				double num7 = (double)i / (double)num * 2.0 * Math.PI;
				double num8 = Math.Cos(num6) * num3;
				double num9 = Math.Sin(num6) * num3;
				double num10 = Math.Cos(num7) * num4;
				list.Add("glVertex3f(0," + num8.ToString(CultureInfo.InvariantCulture) + "," + num9.ToString(CultureInfo.InvariantCulture) + ")");
				list.Add("glVertex3f(" + num2.ToString(CultureInfo.InvariantCulture) + "," + num10.ToString(CultureInfo.InvariantCulture) + "," + (Math.Sin(num7) * num4).ToString(CultureInfo.InvariantCulture) + ")");
			}
			list.Add("glEnd()");
			// Mode 6 is GL_TRIANGLE_FAN. The near cap's sine is negated so its winding runs
			// opposite to the far cap's.
			list.Add("glBegin(6)");
			list.Add("glVertex3f(0,0,0)");
			int num11 = num;
			for (int i = 0; i <= num11; i++)
			{
				double num12 = Math.Cos((double)i / (double)num * 2.0 * Math.PI) * num3;
				list.Add("glVertex3f(0," + num12.ToString(CultureInfo.InvariantCulture) + "," + (-Math.Sin((double)i / (double)num * 2.0 * Math.PI) * num3).ToString(CultureInfo.InvariantCulture) + ")");
			}
			list.Add("glEnd()");
			list.Add("glBegin(6)");
			list.Add("glVertex3f(" + num2.ToString(CultureInfo.InvariantCulture) + ",0,0)");
			int num13 = num;
			for (int i = 0; i <= num13; i++)
			{
				double num14 = Math.Cos((double)(i + 1) / (double)num * 2.0 * Math.PI) * num4;
				list.Add("glVertex3f(" + num2.ToString(CultureInfo.InvariantCulture) + "," + num14.ToString(CultureInfo.InvariantCulture) + "," + (Math.Sin((double)(i + 1) / (double)num * 2.0 * Math.PI) * num4).ToString(CultureInfo.InvariantCulture) + ")");
			}
			list.Add("glEnd()");
			list.Add("glPopMatrix()");
			return string.Join("\n", list.ToArray());
		}
	}
}
