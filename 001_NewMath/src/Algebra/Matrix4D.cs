using System;

namespace NewMath.Algebra
{
    /// <summary>
    /// Rotation plus translation in homogeneous form. Angles are radians, the rotation is
    /// R = Rz(z)·Ry(y)·Rx(x). The flat order is column-major as OpenGL takes it: index = row + 4·column,
    /// so the translation sits at 12, 13 and 14. default(Matrix4D) is the zero matrix.
    /// </summary>
    public struct Matrix4D
    {
        public double M00;
        public double M10;
        public double M20;
        public double M30;
        public double M01;
        public double M11;
        public double M21;
        public double M31;
        public double M02;
        public double M12;
        public double M22;
        public double M32;
        public double M03;
        public double M13;
        public double M23;
        public double M33;

        public static Matrix4D Identity => new Matrix4D(0, 0, 0, 0, 0, 0);

        public Matrix4D(Vector3D rotation, Vector3D translation)
            : this(rotation.X, rotation.Y, rotation.Z, translation.X, translation.Y, translation.Z) { }

        public Matrix4D(double rx, double ry, double rz, double tx, double ty, double tz)
        {
            var cx = Math.Cos(rx);
            var sx = Math.Sin(rx);
            var cy = Math.Cos(ry);
            var sy = Math.Sin(ry);
            var cz = Math.Cos(rz);
            var sz = Math.Sin(rz);

            M00 = cz * cy;
            M10 = sz * cy;
            M20 = -sy;
            M30 = 0;
            M01 = cz * sy * sx - sz * cx;
            M11 = sz * sy * sx + cz * cx;
            M21 = cy * sx;
            M31 = 0;
            M02 = cz * sy * cx + sz * sx;
            M12 = sz * sy * cx - cz * sx;
            M22 = cy * cx;
            M32 = 0;
            M03 = tx;
            M13 = ty;
            M23 = tz;
            M33 = 1;
        }

        public double this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return M00;
                    case 1: return M10;
                    case 2: return M20;
                    case 3: return M30;
                    case 4: return M01;
                    case 5: return M11;
                    case 6: return M21;
                    case 7: return M31;
                    case 8: return M02;
                    case 9: return M12;
                    case 10: return M22;
                    case 11: return M32;
                    case 12: return M03;
                    case 13: return M13;
                    case 14: return M23;
                    case 15: return M33;
                }

                throw new IndexOutOfRangeException("Invalid matrix index!");
            }
        }

        /// <summary>
        /// The 16 values in flat column-major order, as glMultMatrixd takes them.
        /// </summary>
        public double[] OpenGlMatrix
        {
            get
            {
                var values = new double[16];
                for (var i = 0; i < 16; i++)
                    values[i] = this[i];
                return values;
            }
        }

        /// <summary>
        /// R·v + t.
        /// </summary>
        public Vector3D Transform(Vector3D v)
        {
            return Rotate(v) + new Vector3D(M03, M13, M23);
        }

        /// <summary>
        /// R·v, without the translation.
        /// </summary>
        public Vector3D Rotate(Vector3D v)
        {
            return new Vector3D(
                M00 * v.X + M01 * v.Y + M02 * v.Z,
                M10 * v.X + M11 * v.Y + M12 * v.Z,
                M20 * v.X + M21 * v.Y + M22 * v.Z);
        }

        /// <summary>
        /// The rotation angles the constructor takes: (x, y, z) with R = Rz(z)·Ry(y)·Rx(x). When
        /// y is ±π/2 only z − x or z + x is fixed, so x is returned as 0. The zero matrix gives 0, 0, 0.
        /// </summary>
        public Vector3D Angles()
        {
            var ry = -Math.Asin(Math.Clamp(M20, -1, 1));
            if (Math.Abs(M20) > 1 - 1e-12)
                return new Vector3D(0, ry, Math.Atan2(-M01, M11));

            return new Vector3D(Math.Atan2(M21, M22), ry, Math.Atan2(M10, M00));
        }

        /// <summary>
        /// Matrices here are a rotation plus a translation, so the inverse is the transposed
        /// rotation with the translation turned back: Rᵀ·(v − t).
        /// </summary>
        public Matrix4D Inverse
        {
            get
            {
                var m = new Matrix4D
                {
                    M00 = M00, M10 = M01, M20 = M02,
                    M01 = M10, M11 = M11, M21 = M12,
                    M02 = M20, M12 = M21, M22 = M22,
                    M33 = M33
                };
                var t = m.Rotate(new Vector3D(M03, M13, M23));
                m.M03 = -t.X;
                m.M13 = -t.Y;
                m.M23 = -t.Z;
                return m;
            }
        }

        /// <summary>
        /// Matrix product a·b: b is applied first, so (a * b).Transform(v) = a.Transform(b.Transform(v)).
        /// </summary>
        public static Matrix4D operator *(Matrix4D a, Matrix4D b)
        {
            var m = new Matrix4D();
            m.M00 = a.M00 * b.M00 + a.M01 * b.M10 + a.M02 * b.M20 + a.M03 * b.M30;
            m.M10 = a.M10 * b.M00 + a.M11 * b.M10 + a.M12 * b.M20 + a.M13 * b.M30;
            m.M20 = a.M20 * b.M00 + a.M21 * b.M10 + a.M22 * b.M20 + a.M23 * b.M30;
            m.M30 = a.M30 * b.M00 + a.M31 * b.M10 + a.M32 * b.M20 + a.M33 * b.M30;
            m.M01 = a.M00 * b.M01 + a.M01 * b.M11 + a.M02 * b.M21 + a.M03 * b.M31;
            m.M11 = a.M10 * b.M01 + a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31;
            m.M21 = a.M20 * b.M01 + a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31;
            m.M31 = a.M30 * b.M01 + a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31;
            m.M02 = a.M00 * b.M02 + a.M01 * b.M12 + a.M02 * b.M22 + a.M03 * b.M32;
            m.M12 = a.M10 * b.M02 + a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32;
            m.M22 = a.M20 * b.M02 + a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32;
            m.M32 = a.M30 * b.M02 + a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32;
            m.M03 = a.M00 * b.M03 + a.M01 * b.M13 + a.M02 * b.M23 + a.M03 * b.M33;
            m.M13 = a.M10 * b.M03 + a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33;
            m.M23 = a.M20 * b.M03 + a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33;
            m.M33 = a.M30 * b.M03 + a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33;
            return m;
        }
    }
}
