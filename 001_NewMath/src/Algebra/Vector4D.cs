namespace NewMath.Algebra
{
    /// <summary>
    /// Four values, e.g. a plane as normal (X, Y, Z) and offset W.
    /// </summary>
    public struct Vector4D
    {
        public double X;
        public double Y;
        public double Z;
        public double W;

        public Vector4D(double x, double y, double z, double w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }
    }
}
