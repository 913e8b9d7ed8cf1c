/*
 * Writes a box-like solid whose two opposite rectangular faces have independent sizes as a script
 * of OpenGL-style calls, one call per line. ToString reads L1 to L5 and writes a matrix push, the
 * body's TransformationMatrix and colour, six four-vertex groups and a matching pop. The groups
 * cover the two end faces first and then the four sides that join them.
 */
using System.Collections.Generic;
using System.Globalization;

using NewMath.Algebra;

namespace NewMath.Geometry.Solids
{
    public class TruncatedRectangularPrism : Body
    {
        public override string ToString()
        {
            List<string> stringList = new List<string>();
            // L1 and L2 are the full Y and Z extents of the face at x = 0, and L3 and L4 those of
            // the face at x = L5. Example: L1 = 2, L2 = 4 and L5 = 3 put the first face's corners
            // at (0, ±1, ±2) and the second face at x = 3.
            double l1 = Helper.ToDouble(L1.NumericValue);
            double l2 = Helper.ToDouble(L2.NumericValue);
            double l3 = Helper.ToDouble(L3.NumericValue);
            double l4 = Helper.ToDouble(L4.NumericValue);
            double l5 = Helper.ToDouble(L5.NumericValue);
            // In OpenGL terms, the push and the closing pop keep this body's matrix from affecting
            // any calls that follow.
            stringList.Add("glPushMatrix()");
            // The 16 entries are written as four brace groups, with group i holding entries i, i +
            // 4, i + 8 and i + 12. Every number uses the invariant culture, so the decimal
            // separator is a point on any machine locale.
            stringList.Add("glMultMatrixd( { " + TransformationMatrix[0].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[4].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[8].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[12].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[1].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[5].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[9].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[13].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[2].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[6].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[10].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[14].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[3].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[7].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[11].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[15].ToString(CultureInfo.InvariantCulture) + "} )");
            // Each channel is scaled from 0..255 to 0..1 by dividing by 255.0, so 255 gives 1 and
            // 51 gives 0.2.
            stringList.Add("glColor4d(" + (Color.r / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.g / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.b / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.a / 255.0).ToString(CultureInfo.InvariantCulture) + ")");
            // The end face at x = 0 lists both Y signs at -L2/2 first, then both at +L2/2.
            stringList.Add("glBegin(5)");
            stringList.Add("glVertex3f(0," + (l1 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            stringList.Add("glVertex3f(0," + (-l1 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            stringList.Add("glVertex3f(0," + (l1 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            stringList.Add("glVertex3f(0," + (-l1 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            stringList.Add("glEnd()");
            // The face at x = L5 uses the half sizes L3/2 and L4/2 in the same zig-zag order.
            stringList.Add("glBegin(5)");
            stringList.Add("glVertex3f(" + l5.ToString(CultureInfo.InvariantCulture) + "," + (-l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-l4 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            stringList.Add("glVertex3f(" + l5.ToString(CultureInfo.InvariantCulture) + "," + (l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-l4 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            stringList.Add("glVertex3f(" + l5.ToString(CultureInfo.InvariantCulture) + "," + (-l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (l4 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            stringList.Add("glVertex3f(" + l5.ToString(CultureInfo.InvariantCulture) + "," + (l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (l4 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            stringList.Add("glEnd()");
            // The side at negative Y, alternating between the -L1/2 edge of the first face and the
            // -L3/2 edge of the second.
            stringList.Add("glBegin(5)");
            stringList.Add("glVertex3f(0," + (-l1 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            stringList.Add("glVertex3f(" + l5.ToString(CultureInfo.InvariantCulture) + "," + (-l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-l4 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            stringList.Add("glVertex3f(0," + (-l1 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            stringList.Add("glVertex3f(" + l5.ToString(CultureInfo.InvariantCulture) + "," + (-l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (l4 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            stringList.Add("glEnd()");
            // The side at positive Y, alternating between the +L1/2 and +L3/2 edges, from +Z to
            // -Z.
            stringList.Add("glBegin(5)");
            stringList.Add("glVertex3f(0," + (l1 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            stringList.Add("glVertex3f(" + l5.ToString(CultureInfo.InvariantCulture) + "," + (l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (l4 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            stringList.Add("glVertex3f(0," + (l1 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            stringList.Add("glVertex3f(" + l5.ToString(CultureInfo.InvariantCulture) + "," + (l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-l4 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            stringList.Add("glEnd()");
            // The side at positive Z, joining the +L2/2 edge of the first face to the +L4/2 edge
            // of the second.
            stringList.Add("glBegin(5)");
            stringList.Add("glVertex3f(0," + (l1 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            stringList.Add("glVertex3f(0," + (-l1 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            stringList.Add("glVertex3f(" + l5.ToString(CultureInfo.InvariantCulture) + "," + (l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (l4 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            stringList.Add("glVertex3f(" + l5.ToString(CultureInfo.InvariantCulture) + "," + (-l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (l4 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            stringList.Add("glEnd()");
            // The side at negative Z, joining the -L2/2 edge to the -L4/2 edge.
            stringList.Add("glBegin(5)");
            stringList.Add("glVertex3f(0," + (-l1 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            stringList.Add("glVertex3f(0," + (l1 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-l2 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            stringList.Add("glVertex3f(" + l5.ToString(CultureInfo.InvariantCulture) + "," + (-l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-l4 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            stringList.Add("glVertex3f(" + l5.ToString(CultureInfo.InvariantCulture) + "," + (l3 / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-l4 / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            stringList.Add("glEnd()");
            stringList.Add("glPopMatrix()");
            // Lines are joined with "\n" alone, and no newline follows the last line.
            return string.Join("\n", stringList.ToArray());
        }
    }
}
