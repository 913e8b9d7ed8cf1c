/*
 * A 3D axis-aligned box with the same center-and-extents storage and min/max setter rules as the
 * 2D box. It adds box-in-box containment, the overlap box of two boxes, the six face planes, the
 * eight corners, and clamping those corners into another box. Planes and corners are computed from
 * Min and Max when they are read.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Serialization;

namespace NewMath.Algebra
{
    [Serializable]
    public struct BoundsD
    {
        [FormerlySerializedAs("extents")]
        public Vector3D Extents;

        [FormerlySerializedAs("center")]
        public Vector3D Center;

        public Vector3D Size
        {
            get => Extents * 2;

            set => Extents = value / 2;
        }

        public Vector3D Max
        {
            get => Center + Extents;

            set => SetBoundsFromMinAndMax(Vector3D.Min(value, Min), value);
        }

        public Vector3D Min
        {
            get => Center - Extents;

            set => SetBoundsFromMinAndMax(value, Vector3D.Max(value, Max));
        }

        public BoundsD(Vector3D center, Vector3D size)
        {
            Center = center;
            Extents = new Vector3D();
            // Extents is zeroed first because a struct constructor may not call the Size setter
            // until every field is assigned.
            Size = size;
        }

        public void SetMinMax(Vector3D newMin, Vector3D newMax)
        {
            // Min is set before Max and each setter reads the other corner; if newMax lies below
            // newMin, the later Max setter moves Min down to meet it.
            Min = newMin;
            Max = newMax;
        }

        private void SetBoundsFromMinAndMax(Vector3D newMin, Vector3D newMax)
        {
            Center = (newMin + newMax) / 2;
            Extents = (newMax - newMin) / 2;
        }

        public void Expand(double radius)
        {
            // Adds radius to each half-size, so every side grows by twice radius; a negative
            // radius shrinks the box.
            Extents += new Vector3D(radius, radius, radius);
        }

        public bool Contains(Vector3D point)
        {
            return Contains(Min, point) && Contains(point, Max);
        }

        private bool Contains(Vector3D min, Vector3D max)
        {
            return (min.X <= max.X) && (min.Y <= max.Y) && (min.Z <= max.Z);
        }

        public bool Contains(BoundsD bounds)
        {
            // For an axis-aligned box, holding both its Min and Max corners is enough to hold all
            // of it.
            return Contains(bounds.Min) && Contains(bounds.Max);
        }

        public bool Intersects(BoundsD other)
        {
            // Boxes that only touch on a face, edge or corner count as intersecting.
            return Intersects(Min, other.Max) && Intersects(other.Min, Max);
        }

        private bool Intersects(Vector3D min, Vector3D max)
        {
            return (min.X <= max.X) && (min.Y <= max.Y) && (min.Z <= max.Z);
        }

        public BoundsD Intersect(BoundsD other)
        {
            // With no overlap this box is returned unchanged rather than an empty box, so a caller
            // must test Intersects to tell the two cases apart.
            if (!Intersects(other))
                return this;

            // The overlap runs from the larger of the two mins to the smaller of the two maxes.
            var intersection = new BoundsD();
            intersection.SetMinMax(Vector3D.Max(Min, other.Min), Vector3D.Min(Max, other.Max));
            return intersection;
        }

        public BoundsD ToEngineeringCoordinates()
        {
            return new BoundsD(Center.ToEngineeringCoordinates(), Size.ToEngineeringCoordinates());
        }

        public UnityEngine.Bounds ToUnityBounds()
        {
            return new UnityEngine.Bounds(Center.ToVector3(), Size.ToVector3());
        }

        public void Encapsulate(Vector3D point)
        {
            SetMinMax(Vector3D.Min(Min, point), Vector3D.Max(Max, point));
        }

        public void Encapsulate(BoundsD bounds)
        {
            Encapsulate(bounds.Center - bounds.Extents);
            Encapsulate(bounds.Center + bounds.Extents);
        }

        /// <summary>
        /// Entire bounding box.
        /// </summary>
        /// <param name="boundingBox"></param>
        public void Add(BoundsD boundingBox)
        {
            Min = new Vector3D(Math.Min(Min.X, boundingBox.Min.X), Math.Min(Min.Y, boundingBox.Min.Y), Math.Min(Min.Z, boundingBox.Min.Z));
            Max = new Vector3D(Math.Max(Max.X, boundingBox.Max.X), Math.Max(Max.Y, boundingBox.Max.Y), Math.Max(Max.Z, boundingBox.Max.Z));
        }

        public IEnumerable<Plane> Planes()
        {
            // The normal vectors passed point outward: the three planes through Min face toward
            // negative X, Y and Z, and the three through Max toward positive X, Y and Z.
            return new List<Plane>
            {
                new Plane(Min, new Vector3D(-1, 0, 0)),
                new Plane(Min, new Vector3D(0, -1, 0)),
                new Plane(Min, new Vector3D(0, 0, -1)),
                new Plane(Max, new Vector3D(1, 0, 0)),
                new Plane(Max, new Vector3D(0, 1, 0)),
                new Plane(Max, new Vector3D(0, 0, 1))
            };
        }

        public IEnumerable<Vector3D> CornerPoints()
        {
            // As an iterator on a struct this runs over a copy of the box taken at the call,
            // yielding Min, Max, then the three corners one axis away from Min, then the three one
            // axis away from Max.
            yield return Min;
            yield return Max;
            yield return new Vector3D(Min.X, Min.Y, Max.Z);
            yield return new Vector3D(Min.X, Max.Y, Min.Z);
            yield return new Vector3D(Max.X, Min.Y, Min.Z);
            yield return new Vector3D(Min.X, Max.Y, Max.Z);
            yield return new Vector3D(Max.X, Min.Y, Max.Z);
            yield return new Vector3D(Max.X, Max.Y, Min.Z);
        }

        /// <summary>
        /// Clip corner points to boundaries of passed bounding box.
        /// </summary>
        public IEnumerable<Vector3D> ClippedCorners(BoundsD clipBounds)
        {
            // Each corner outside clipBounds is clamped per axis; with clipBounds from (0,0,0) to
            // (10,10,10), the corner (12,-3,5) becomes (10,0,5).
            foreach (var corner in CornerPoints())
            {
                if (clipBounds.Contains(corner))
                {
                    yield return corner;
                    continue;
                }

                var newCorner = corner;
                if (corner.X > clipBounds.Max.X) newCorner.X = clipBounds.Max.X;
                if (corner.Y > clipBounds.Max.Y) newCorner.Y = clipBounds.Max.Y;
                if (corner.Z > clipBounds.Max.Z) newCorner.Z = clipBounds.Max.Z;

                if (corner.X < clipBounds.Min.X) newCorner.X = clipBounds.Min.X;
                if (corner.Y < clipBounds.Min.Y) newCorner.Y = clipBounds.Min.Y;
                if (corner.Z < clipBounds.Min.Z) newCorner.Z = clipBounds.Min.Z;
                yield return newCorner;
            }
        }
    }
}
