/*
 * An axis-aligned 2D box stored as a center and half-size (extents). Min, Max and Size are derived
 * on each read, and setting any of them rewrites Center and Extents. Setting Min or Max alone
 * keeps the other corner in place unless the new value passes it, and containment and overlap
 * tests count the edges as inside.
 */
using System;
using UnityEngine.Serialization;

namespace NewMath.Algebra
{
    [Serializable]
    public struct Bounds2D
    {
        [FormerlySerializedAs("extents")]
        public Vector2D Extents;

        [FormerlySerializedAs("center")]
        public Vector2D Center;

        public Vector2D Size
        {
            get => Extents * 2;

            set => Extents = value / 2;
        }

        public Vector2D Max
        {
            get => Center + Extents;

            set => SetBoundsFromMinAndMax(Vector2D.Min(value, Min), value);
        }

        public Vector2D Min
        {
            get => Center - Extents;

            set => SetBoundsFromMinAndMax(value, Vector2D.Max(value, Max));
        }

        public Bounds2D(Vector2D center, Vector2D size)
        {
            // A struct constructor must assign every field before it may call a property setter,
            // so Extents is zeroed before Size sets it to half of size.
            Center = center;
            Extents = new Vector2D();
            Size = size;
        }

        public void SetMinMax(Vector2D newMin, Vector2D newMax)
        {
            // Min is set before Max and each setter reads the other corner, so order matters: from
            // min (-1,-1) and max (1,1), SetMinMax((2,2),(5,5)) first collapses the box to (2,2),
            // then widens it to center (3.5,3.5) with extents (1.5,1.5).
            Min = newMin;
            Max = newMax;
        }

        private void SetBoundsFromMinAndMax(Vector2D newMin, Vector2D newMax)
        {
            Center = (newMin + newMax) / 2;
            Extents = (newMax - newMin) / 2;
        }

        public void Expand(double radius)
        {
            Extents += new Vector2D(radius, radius);
        }

        public bool Contains(Vector2D point)
        {
            return Contains(Min, point) && Contains(point, Max);
        }

        private bool Contains(Vector2D min, Vector2D max)
        {
            return (min.X <= max.X) && (min.Y <= max.Y);
        }

        public bool Intersects(Bounds2D other)
        {
            return Intersects(Min, other.Max) && Intersects(other.Min, Max);
        }

        private bool Intersects(Vector2D min, Vector2D max)
        {
            return (min.X <= max.X) && (min.Y <= max.Y);
        }

        public UnityEngine.Bounds ToUnityBounds()
        {
            return new UnityEngine.Bounds(Center.ToVector2(), Size.ToVector2());
        }

        public void Encapsulate(Vector2D point)
        {
            SetMinMax(Vector2D.Min(Min, point), Vector2D.Max(Max, point));
        }

        public void Encapsulate(Bounds2D bounds)
        {
            Encapsulate(bounds.Center - bounds.Extents);
            Encapsulate(bounds.Center + bounds.Extents);
        }

        /// <summary>
        /// Entire bounding box.
        /// </summary>
        /// <param name="bounds"></param>
        public void Add(BoundsD bounds)
        {
            // Only X and Y of the 3D box are used; lowering Min first leaves Max as it was, then
            // Max is raised.
            Min = new Vector2D(Math.Min(Min.X, bounds.Min.X), Math.Min(Min.Y, bounds.Min.Y));
            Max = new Vector2D(Math.Max(Max.X, bounds.Max.X), Math.Max(Max.Y, bounds.Max.Y));
        }
    }
}
