using System;
using UnityEngine.Serialization;

namespace NewMath.Algebra
{
    /// <summary>
    /// Point or direction in the plane. The fields are writable so callers can set single components.
    /// </summary>
    [Serializable]
    public struct Vector2D
    {
        /// <summary>
        /// Lets data serialized under the old lowercase names still load into X and Y.
        /// </summary>
        [FormerlySerializedAs("x")]
        public double X;
        [FormerlySerializedAs("y")]
        public double Y;

        public static Vector2D Zero => new Vector2D(0, 0);

        public Vector2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public Vector2D(Vector2D v) : this(v.X, v.Y) { }

        public double Magnitude => Math.Sqrt(X * X + Y * Y);

        /// <summary>
        /// Unit vector in the same direction. A zero vector stays zero instead of turning into NaN.
        /// </summary>
        public Vector2D Normalized
        {
            get
            {
                var magnitude = Magnitude;
                return magnitude > 0 ? this / magnitude : Zero;
            }
        }

        /// <summary>
        /// Angle between the two directions in radians, 0..π. NaN when either vector is zero.
        /// </summary>
        public double AngleTo(Vector2D v)
        {
            var magnitudes = Magnitude * v.Magnitude;
            if (magnitudes == 0)
                return double.NaN;

            return Math.Acos(Math.Clamp((X * v.X + Y * v.Y) / magnitudes, -1, 1));
        }

        public UnityEngine.Vector2 ToVector2()
        {
            return new UnityEngine.Vector2((float)X, (float)Y);
        }

        public static Vector2D Min(Vector2D a, Vector2D b)
        {
            return new Vector2D(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y));
        }

        public static Vector2D Max(Vector2D a, Vector2D b)
        {
            return new Vector2D(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
        }

        public static Vector2D operator +(Vector2D a, Vector2D b)
        {
            return new Vector2D(a.X + b.X, a.Y + b.Y);
        }

        public static Vector2D operator -(Vector2D a, Vector2D b)
        {
            return new Vector2D(a.X - b.X, a.Y - b.Y);
        }

        public static Vector2D operator *(Vector2D v, double d)
        {
            return new Vector2D(v.X * d, v.Y * d);
        }

        public static Vector2D operator /(Vector2D v, double d)
        {
            return new Vector2D(v.X / d, v.Y / d);
        }
    }
}
