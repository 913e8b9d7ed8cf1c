using System;
using UnityEngine.Serialization;

namespace NewMath.Algebra
{
    /// <summary>
    /// Point or direction in space. The fields are writable so callers can set single components.
    /// </summary>
    [Serializable]
    public struct Vector3D : IEquatable<Vector3D>
    {
        /// <summary>
        /// Lets data serialized under the old lowercase names still load into X, Y and Z.
        /// </summary>
        [FormerlySerializedAs("x")]
        public double X;
        [FormerlySerializedAs("y")]
        public double Y;
        [FormerlySerializedAs("z")]
        public double Z;

        public static Vector3D Zero => new Vector3D(0, 0, 0);

        public static Vector3D Left => new Vector3D(-1, 0, 0);

        public Vector3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// A point in the XY plane, Z = 0.
        /// </summary>
        public Vector3D(double x, double y) : this(x, y, 0) { }

        public Vector3D(Vector3D v) : this(v.X, v.Y, v.Z) { }

        /// <summary>
        /// The vector pointing from one point to the other: to - from.
        /// </summary>
        public Vector3D(Vector3D from, Vector3D to) : this(to.X - from.X, to.Y - from.Y, to.Z - from.Z) { }

        public double Magnitude => Math.Sqrt(X * X + Y * Y + Z * Z);

        /// <summary>
        /// Unit vector in the same direction. A zero vector stays zero instead of turning into NaN.
        /// </summary>
        public Vector3D Normalized
        {
            get
            {
                var magnitude = Magnitude;
                return magnitude > 0 ? this / magnitude : Zero;
            }
        }

        public void Normalize()
        {
            this = Normalized;
        }

        public double DistanceTo(Vector3D v)
        {
            return (v - this).Magnitude;
        }

        /// <summary>
        /// Angle between the two directions in radians, 0..π. NaN when either vector is zero.
        /// </summary>
        public double AngleTo(Vector3D v)
        {
            var magnitudes = Magnitude * v.Magnitude;
            if (magnitudes == 0)
                return double.NaN;

            return Math.Acos(Math.Clamp(Dot(this, v) / magnitudes, -1, 1));
        }

        public void TransformBy(Matrix4D m)
        {
            this = m.Transform(this);
        }

        public UnityEngine.Vector3 ToVector3()
        {
            return new UnityEngine.Vector3((float)X, (float)Y, (float)Z);
        }

        /// <summary>
        /// Swaps Y and Z.
        /// </summary>
        public Vector3D ToEngineeringCoordinates()
        {
            return new Vector3D(X, Z, Y);
        }

        public static double Dot(Vector3D a, Vector3D b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        public static Vector3D Min(Vector3D a, Vector3D b)
        {
            return new Vector3D(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));
        }

        public static Vector3D Max(Vector3D a, Vector3D b)
        {
            return new Vector3D(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z));
        }

        public static Vector3D operator +(Vector3D a, Vector3D b)
        {
            return new Vector3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Vector3D operator -(Vector3D a, Vector3D b)
        {
            return new Vector3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static Vector3D operator -(Vector3D v)
        {
            return new Vector3D(-v.X, -v.Y, -v.Z);
        }

        /// <summary>
        /// Cross product: (1,0,0) * (0,1,0) = (0,0,1).
        /// </summary>
        public static Vector3D operator *(Vector3D a, Vector3D b)
        {
            return new Vector3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        public static Vector3D operator *(Vector3D v, double d)
        {
            return new Vector3D(v.X * d, v.Y * d, v.Z * d);
        }

        public static Vector3D operator *(double d, Vector3D v)
        {
            return v * d;
        }

        public static Vector3D operator /(Vector3D v, double d)
        {
            return new Vector3D(v.X / d, v.Y / d, v.Z / d);
        }

        public static implicit operator Vector3D(Vector2D v)
        {
            return new Vector3D(v.X, v.Y, 0);
        }

        /// <summary>
        /// Exact comparison of the components.
        /// </summary>
        public bool Equals(Vector3D other)
        {
            return X.Equals(other.X) && Y.Equals(other.Y) && Z.Equals(other.Z);
        }

        public override bool Equals(object obj)
        {
            return obj is Vector3D other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(X, Y, Z);
        }
    }
}
