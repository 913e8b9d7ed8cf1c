/*
 * Quaternion with X, Y and Z as its vector part and W as its scalar part, which Convert2Rot turns
 * into a 3×3 rotation matrix.
 */
namespace NewMath.Algebra
{
    public struct QuaternionD
    {
        public double X;
        public double Y;
        public double Z;
        public double W;

        public QuaternionD(double x, double y, double z, double w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        /// <summary>
        /// Rotation matrix of a unit quaternion.
        /// </summary>
        public Matrix3D Convert2Rot()
        {
            var m = new Matrix3D();
            // Example: a 90° turn about Z has Z = W = √½, which gives m[0,0] = 0, m[0,1] = −1,
            // m[1,0] = 1, m[1,1] = 0 and m[2,2] = 1.
            m[0, 0] = 1 - 2 * (Y * Y + Z * Z);
            m[0, 1] = 2 * (X * Y - Z * W);
            m[0, 2] = 2 * (X * Z + Y * W);
            m[1, 0] = 2 * (X * Y + Z * W);
            m[1, 1] = 1 - 2 * (X * X + Z * Z);
            m[1, 2] = 2 * (Y * Z - X * W);
            m[2, 0] = 2 * (X * Z - Y * W);
            m[2, 1] = 2 * (Y * Z + X * W);
            m[2, 2] = 1 - 2 * (X * X + Y * Y);
            return m;
        }
    }
}
