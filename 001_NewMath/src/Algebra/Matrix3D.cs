/*
 * Stores a 3×3 double matrix as nine fields in column-major order (flat index = row + column·3)
 * and uses it as a 2D homogeneous pose. The rotation sits in the upper-left 2×2 block, the
 * translation in the third column, and the bottom row is (0, 0, 1). The pose constructor, Angle
 * and Translation write these parts. Multiplying a Vector2D applies rotation, then translation.
 * FormerlySerializedAs lets data stored under m00…m22 load into these fields.
 */
using UnityEngine.Serialization;

namespace NewMath.Algebra
{
    [System.Serializable]
    public struct Matrix3D 
    {
        /// <summary>
        /// 矩阵元素X1
        /// </summary>
        [FormerlySerializedAs("m00")]
        public double M00;

        /// <summary>
        /// 矩阵元素Y1
        /// </summary>
        [FormerlySerializedAs("m10")]
        public double M10;

        /// <summary>
        /// 矩阵元素Z1
        /// </summary>
        [FormerlySerializedAs("m20")]
        public double M20;

        /// <summary>
        /// 矩阵元素X2
        /// </summary>
        [FormerlySerializedAs("m01")]
        public double M01;

        /// <summary>
        /// 矩阵元素Y2
        /// </summary>
        [FormerlySerializedAs("m11")]
        public double M11;

        /// <summary>
        /// 矩阵元素Z2
        /// </summary>
        [FormerlySerializedAs("m21")]
        public double M21;

        /// <summary>
        /// 矩阵元素X3
        /// </summary>
        [FormerlySerializedAs("m02")]
        public double M02;

        /// <summary>
        /// 矩阵元素Y3
        /// </summary>
        [FormerlySerializedAs("m12")]
        public double M12;

        /// <summary>
        /// 矩阵元素Z3
        /// </summary>
        [FormerlySerializedAs("m22")]
        public double M22;

        /// <summary>
        /// Flat indices 0–2 are the first column (M00, M10, M20), 3–5 the second and 6–8 the third;
        /// any other index throws.
        /// </summary>
        public double this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return M00;
                    case 1: return M10;
                    case 2: return M20;
                    case 3: return M01;
                    case 4: return M11;
                    case 5: return M21;
                    case 6: return M02;
                    case 7: return M12;
                    case 8: return M22;
                }

                throw new System.IndexOutOfRangeException("Invalid matrix index!");
            }
            set
            {
                switch (index)
                {
                    case 0: M00 = value; break;
                    case 1: M10 = value; break;
                    case 2: M20 = value; break;
                    case 3: M01 = value; break;
                    case 4: M11 = value; break;
                    case 5: M21 = value; break;
                    case 6: M02 = value; break;
                    case 7: M12 = value; break;
                    case 8: M22 = value; break;
                    default:  throw new System.IndexOutOfRangeException("Invalid matrix index!");
                }

            }
        }

        /// <summary>
        /// Row and column must each be 0–2; only the combined index is checked, so this[1,2] maps
        /// to index 7, M12.
        /// </summary>
        public double this[int row, int column]
        {
            get
            {
                return this[row + column * 3];
            }
            set
            {
                this[row + column * 3] = value;
            }
        }
        /// <summary>
        /// Cofactor expansion along the first row; a pose matrix gives cos² + sin² = 1 whatever its
        /// translation.
        /// </summary>
        public double Determinant()
        {
            return this[0, 0] * (this[1, 1] * this[2, 2] - this[2, 1] * this[1, 2]) -
                   this[0, 1] * (this[1, 0] * this[2, 2] - this[2, 0] * this[1, 2]) +
                   this[0, 2] * (this[1, 0] * this[2, 1] - this[2, 0] * this[1, 1]);
        }

        /// <summary>
        /// Full 3×3 product: row i of the matrix dotted with v.
        /// </summary>
        public static Vector3D operator *(Matrix3D lhs, Vector3D v)
        {
            Vector3D result;
            result.X = lhs.M00 * v.X + lhs.M01 * v.Y + lhs.M02 * v.Z;
            result.Y = lhs.M10 * v.X + lhs.M11 * v.Y + lhs.M12 * v.Z;
            result.Z = lhs.M20 * v.X + lhs.M21 * v.Y + lhs.M22 * v.Z;
            return result;
        }

        /// <summary>
        /// Treats v as (X, Y, 1), so the third column adds the translation and the bottom row is
        /// ignored. Angle π/2 with translation (1,0) maps (1,0) to about (1,1).
        /// </summary>
        public static Vector2D operator *(Matrix3D lhs, Vector2D v)
        {
            Vector2D result;
            result.X = lhs.M00 * v.X + lhs.M01 * v.Y + lhs.M02 ;
            result.Y = lhs.M10 * v.X + lhs.M11 * v.Y + lhs.M12;
         
            return result;
        }
        /// <summary>
        /// 2D Pose
        /// </summary>
        public Matrix3D(double angle, Vector2D translation)
        {
            // angle is in radians, as Math.Sin and Math.Cos take it; applied to a Vector2D, a
            // positive angle turns counterclockwise.
            var sinAngle = System.Math.Sin(angle);
            var cosAngle = System.Math.Cos(angle);
            M00 = cosAngle;
            M10 = sinAngle;
            M20 = 0;
            M01 = -sinAngle;
            M11 = cosAngle;
            M21 = 0;
            M02 = translation.X;
            M12 = translation.Y;
            M22 = 1f;
        }

        public double Angle
        {
            get
            {
                // Atan2 returns −π to π, so an angle set as 3π/2 reads back as about −π/2.
                return System.Math.Atan2(M10, M00);
            }
            set
            {
                // Rewrites only the 2×2 block; translation and bottom row are kept, and any scale
                // in that block is replaced by a pure rotation.
                var sinAngle = System.Math.Sin(value);
                var cosAngle = System.Math.Cos(value);
                M00 = cosAngle;
                M10 = sinAngle;
                M01 = -sinAngle;
                M11 = cosAngle;
            }
        }
        public Vector2D Translation
        {
            get
            {
                // Translation lives in M02 and M12, which the Angle setter never touches.
                return new Vector2D( M02,  M12);
            }
            set
            {
                M02 = value.X;
                M12 = value.Y;
            }
        }
    }
}
