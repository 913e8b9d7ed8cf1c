/*
 * Renders a rectangular block as OpenGL-style call lines joined by newlines. The sequence is
 * glPushMatrix, the body's TransformationMatrix, its color, two triangle strips and glPopMatrix.
 * The block spans x from 0 to L1, y from -L3/2 to L3/2 and z from -L2/2 to L2/2, so one end face
 * sits on the local origin and the block is centred in y and z. Every number is formatted with the
 * invariant culture, so decimals always use dots.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace NewMath.Geometry.Solids
{
    public class Box : Body
	{
		public override string ToString()
		{
			List<string> list = new List<string>();
			double l1 = Helper.ToDouble(L1.NumericValue);
			double l2 = Helper.ToDouble(L2.NumericValue);
			// Example: L1 = 2, L2 = 4, L3 = 6 gives x from 0 to 2, y from -3 to 3 and z from -2 to
			// 2; note that L2 sets the z extent and L3 the y extent.
			double l3 = Helper.ToDouble(L3.NumericValue);
			list.Add("glPushMatrix()");
			// Matrix entries are emitted in the groups {0,4,8,12}, {1,5,9,13}, {2,6,10,14} and
			// {3,7,11,15}, each rounded to 4 decimal places, so translation elements 12 to 14 end
			// the first three groups.
			list.Add("glMultMatrixd({" + Math.Round(TransformationMatrix[0], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(TransformationMatrix[4], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(TransformationMatrix[8], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(TransformationMatrix[12], 4).ToString(CultureInfo.InvariantCulture) + "}{" + Math.Round(TransformationMatrix[1], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(TransformationMatrix[5], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(TransformationMatrix[9], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(TransformationMatrix[13], 4).ToString(CultureInfo.InvariantCulture) + "}{" + Math.Round(TransformationMatrix[2], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(TransformationMatrix[6], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(TransformationMatrix[10], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(TransformationMatrix[14], 4).ToString(CultureInfo.InvariantCulture) + "}{" + Math.Round(TransformationMatrix[3], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(TransformationMatrix[7], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(TransformationMatrix[11], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(TransformationMatrix[15], 4).ToString(CultureInfo.InvariantCulture) + "})");
			// Color32 bytes are divided by 255 to give components from 0 to 1; 255 becomes 1 and 0
			// stays 0.
			list.Add("glColor4d(" + (Color.r / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.g / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.b / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.a / 255.0).ToString(CultureInfo.InvariantCulture) + ")");
			// glBegin(5) is OpenGL's triangle-strip mode: each vertex after the second forms a
			// triangle with the two before it. These eight vertices cover the face at y = -L3/2,
			// the end face at x = L1 and the face at y = +L3/2.
			list.Add("glBegin(5)");
			list.Add("glVertex3f(" + 0.ToString(CultureInfo.InvariantCulture) + "," + (-l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
			list.Add("glVertex3f(" + 0.ToString(CultureInfo.InvariantCulture) + "," + (-l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
			list.Add("glVertex3f(" + l1.ToString(CultureInfo.InvariantCulture) + "," + (-l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
			list.Add("glVertex3f(" + l1.ToString(CultureInfo.InvariantCulture) + "," + (-l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
			list.Add("glVertex3f(" + l1.ToString(CultureInfo.InvariantCulture) + "," + (l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
			list.Add("glVertex3f(" + l1.ToString(CultureInfo.InvariantCulture) + "," + (l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
			list.Add("glVertex3f(" + 0.ToString(CultureInfo.InvariantCulture) + "," + (l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
			list.Add("glVertex3f(" + 0.ToString(CultureInfo.InvariantCulture) + "," + (l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
			list.Add("glEnd()");
			// The second strip covers the face at z = +L2/2, the end face at x = 0 and the face at
			// z = -L2/2, so the two strips together close all six faces.
			list.Add("glBegin(5)");
			list.Add("glVertex3f(" + l1.ToString(CultureInfo.InvariantCulture) + "," + (-l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
			list.Add("glVertex3f(" + l1.ToString(CultureInfo.InvariantCulture) + "," + (l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
			list.Add("glVertex3f(" + 0.ToString(CultureInfo.InvariantCulture) + "," + (-l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
			list.Add("glVertex3f(" + 0.ToString(CultureInfo.InvariantCulture) + "," + (l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
			list.Add("glVertex3f(" + 0.ToString(CultureInfo.InvariantCulture) + "," + (-l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
			list.Add("glVertex3f(" + 0.ToString(CultureInfo.InvariantCulture) + "," + (l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
			list.Add("glVertex3f(" + l1.ToString(CultureInfo.InvariantCulture) + "," + (-l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
			list.Add("glVertex3f(" + l1.ToString(CultureInfo.InvariantCulture) + "," + (l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
			list.Add("glEnd()");
			// Popping restores the matrix pushed at the start, so the multiplied transform applies
			// only to this block's vertices.
			list.Add("glPopMatrix()");
			return string.Join("\n", list.ToArray());
		}
	}
}
