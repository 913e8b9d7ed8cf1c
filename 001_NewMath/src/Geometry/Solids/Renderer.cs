/*
 * Collects OpenGL-style commands as text lines in the public OpenGlBuffer list. Each method
 * appends one line, except Color, which appends two, in call order. Callers must pair Begin with
 * WriteEnd and PushMatrix with PopMatrix themselves. Numbers use the invariant culture; vertex
 * coordinates are rounded to three decimals, while normals and matrix entries are written
 * unrounded.
 */
using NewMath.Algebra;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace NewMath.Geometry.Solids
{
    public class Renderer
    {
        /// <summary>
        /// Primitive modes for Begin. Sphere and RectangularTorus write the same numbers 5 and 6 as
        /// literals in their glBegin lines.
        /// </summary>
        public static int TriangleStrip = 5;
        public static int TriangleFan = 6;
        public static int Triangles = 4;

        /// <summary>
        /// Set only in the constructor and exposed read-only through DetailLevel.
        /// </summary>
        private int _detailLevel;

        public int DetailLevel
        {
            get { return _detailLevel; }
        }

        /// <summary>
        /// Callers read and join this list after writing. Nothing here clears it, so one Renderer
        /// keeps accumulating lines.
        /// </summary>
        public List<string> OpenGlBuffer = new List<string>();

        public Renderer(int detailLevel)
        {
            _detailLevel = detailLevel;
        }

        #region Write commands to buffer

        public void Normal3(Vector3D vector)
        {
            OpenGlBuffer.Add("glNormal3f(" + vector.X.ToString(CultureInfo.InvariantCulture) + ", " + vector.Y.ToString(CultureInfo.InvariantCulture) + ", " + vector.Z.ToString(CultureInfo.InvariantCulture) + ")");
        }

        public void Normal3(double x, double y, double z)
        {
            OpenGlBuffer.Add("glNormal3f(" + x.ToString(CultureInfo.InvariantCulture) + ", " + y.ToString(CultureInfo.InvariantCulture) + ", " + z.ToString(CultureInfo.InvariantCulture) + ")");
        }

        public void Edge(int value)
        {
            OpenGlBuffer.Add("glEdgeFlag(" + value + ")");
        }

        public void Begin(int mode)
        {
            OpenGlBuffer.Add("glBegin(" + mode + ")");
        }

        public void WriteEnd()
        {
            OpenGlBuffer.Add("glEnd()");
        }

        public void PushMatrix()
        {
            OpenGlBuffer.Add("glPushMatrix()");
        }

        public void PopMatrix()
        {
            OpenGlBuffer.Add("glPopMatrix()");
        }

        public void Vertex3(double x, double y, double z)
        {
            // Goes through the Vector3D overload, so both forms get the same 3-decimal rounding.
            Vertex3(new Vector3D(x, y, z));
        }

        public void Vertex3(Vector3D vector)
        {
            // Rounds each coordinate to 3 decimals, e.g. 1.23456 becomes 1.235.
            OpenGlBuffer.Add("glVertex3f(" + System.Math.Round(vector.X, 3).ToString(CultureInfo.InvariantCulture) + "," + System.Math.Round(vector.Y, 3).ToString(CultureInfo.InvariantCulture) + "," + System.Math.Round(vector.Z, 3).ToString(CultureInfo.InvariantCulture) + ")");
        }

        public void MultiplyMatrix(double[] matrix)
        {
            // Same layout as the solids' ToString, entries i, i+4, i+8, i+12 per brace group, but
            // separated by ", ".
            OpenGlBuffer.Add("glMultMatrixd( { " + matrix[0].ToString(CultureInfo.InvariantCulture) + ", " + matrix[4].ToString(CultureInfo.InvariantCulture) + ", " + matrix[8].ToString(CultureInfo.InvariantCulture) + ", " + matrix[12].ToString(CultureInfo.InvariantCulture) + "} {" + matrix[1].ToString(CultureInfo.InvariantCulture) + ", " + matrix[5].ToString(CultureInfo.InvariantCulture) + ", " + matrix[9].ToString(CultureInfo.InvariantCulture) + ", " + matrix[13].ToString(CultureInfo.InvariantCulture) + "} {" + matrix[2].ToString(CultureInfo.InvariantCulture) + ", " + matrix[6].ToString(CultureInfo.InvariantCulture) + ", " + matrix[10].ToString(CultureInfo.InvariantCulture) + ", " + matrix[14].ToString(CultureInfo.InvariantCulture) + "} {" + matrix[3].ToString(CultureInfo.InvariantCulture) + ", " + matrix[7].ToString(CultureInfo.InvariantCulture) + ", " + matrix[11].ToString(CultureInfo.InvariantCulture) + ", " + matrix[15].ToString(CultureInfo.InvariantCulture) + "} )");
        }

        public void MultiplyMatrix(Vector3D rotation, ref Vector3D translation)
        {
            // rotation holds degrees and is converted to radians here; translation is passed by
            // reference and only read.
            var transformationMatrix =
                new Matrix4D(rotation.X*System.Math.PI/180,
                             rotation.Y*System.Math.PI/180,
                             rotation.Z*System.Math.PI/180,
                             translation.X,
                             translation.Y,
                             translation.Z);

            MultiplyMatrix(transformationMatrix.OpenGlMatrix);
        }

        public void Color(Color color)
        {
            // Writes two material lines: the first holds the colour scaled to 0–1, the second 75%
            // of it. Alpha is written as 1.000000 in both. E.g. R = 200 gives 0.784 and 0.588.
            OpenGlBuffer.Add(string.Format(CultureInfo.InvariantCulture, "glMaterialfv(1032,4608, {{ {0}, {1}, {2}, 1.000000 }} )", (color.R / 255.0), (color.G / 255.0), color.B / 255.0));
            OpenGlBuffer.Add(string.Format(CultureInfo.InvariantCulture, "glMaterialfv(1032,4609, {{ {0}, {1}, {2}, 1.000000 }} )", (0.75 * color.R / 255), (0.75 * color.G / 255), 0.75 * color.B / 255));
        }

        #endregion

    }
}
