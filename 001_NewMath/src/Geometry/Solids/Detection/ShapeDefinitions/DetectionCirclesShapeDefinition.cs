/*
 * Holds a list of detection circles that have no solid body of their own. Circles and their
 * centres are handed out directly, and bounds are found by turning each circle into a flat,
 * uncapped cylinder mesh and merging the boxes. The capability flags follow the list: bounds are
 * reported only while it holds at least one circle, and mesh, edge, corner and handle queries are
 * unsupported. CommandString writes six numbers per circle as a PlaceDetectionCircles command.
 */
using NewMath.Algebra;
using System;
using System.Collections.Generic;
using NewMath.Geometry.Mesh;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class DetectionCirclesShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// The list passed to the constructor is stored by reference, so anything the caller later
        /// adds or removes shows up here.
        /// </summary>
        public readonly List<Circle3D> DetectionCircles;

        public override Vector3D Rotation { get; set; }
        public override Vector3D Translation { get; set; }

        public override Dimension Dimension { get { return Dimension.ThreeD; } }
        public override ShapeType ShapeType { get { return ShapeType.DetectionCircles; } }
        public override bool SupportsCircles { get { return true; } }
        public override bool SupportsEdges { get { return false; } }
        public override bool SupportsHandles { get { return false; } }
        public override bool SupportsCornerPoints { get { return false; } }
        public override bool SupportsMidPoints { get { return true; } }
        public override bool SupportsMeshGeneration { get { return false; } }
        /// <summary>
        /// Bounds need at least one circle because GetBounds starts from the first circle's box.
        /// </summary>
        public override bool SupportsBounds { get { return DetectionCircles.Count > 0; } }
        public override bool SupportsCenter { get { return false; } }

        public DetectionCirclesShapeDefinition(int aspect, List<Circle3D> circles)
        {
            Aspect = aspect;
            DetectionCircles = circles;
        }

        public override Colliders.Collider GetCollider()
        {
            return new Colliders.DetectionCirclesCollider();
        }
        public override IEnumerable<Circle3D> GetCircles()
        {
            // Returns the stored list itself, not a copy.
            return DetectionCircles;
        }
        public override IEnumerable<Polygon3D> GetEdges()
        {
            throw new NotSupportedException();
        }
        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            throw new NotSupportedException();
        }
        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            throw new NotSupportedException();
        }
        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            throw new NotSupportedException();
        }
        public override IEnumerable<Vector3D> GetMidPoints()
        {
            if (DetectionCircles.Count == 0)
                yield break;
            // Midpoints are the circle centres, one per circle, in list order.
            foreach (Circle3D circle in DetectionCircles)
                yield return circle.Translation;
        }
        public override PseudoMesh GetMesh(int quality)
        {
            throw new NotSupportedException();
        }
        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new System.NotImplementedException();
        }
        public override Vector3D GetCenter()
        {
            throw new System.NotImplementedException();
        }
        public override BoundsD GetBounds(int quality, bool swapYWithZ)
        {
            // An empty list has no box to start from, so it throws. This matches SupportsBounds
            // being false in that case.
            if (DetectionCircles.Count == 0)
                throw new NotSupportedException();

            BoundsD bounds = default(BoundsD);
            for (int i = 0; i < DetectionCircles.Count; i++)
            {
                Circle3D circle = DetectionCircles[i];
                // A cylinder of length 0 with caps turned off gives just the ring of the circle at
                // the given radius and orientation. Its mesh bounds, optionally with Y and Z
                // swapped, stand in for the circle's bounds.
                BoundsD curBounds = CylinderShapeDefinition.PlaceCylinder(circle.Radius * 2d, 0, circle.Rotation.X, circle.Rotation.Y, circle.Rotation.Z,
                circle.Translation.X, circle.Translation.Y, circle.Translation.Z, quality, false, Color).GetBounds(swapYWithZ);
                // The first box seeds the result so the default value is never merged in. Each
                // later box widens it.
                if (i == 0)
                    bounds = curBounds;
                else
                    bounds.Encapsulate(curBounds);
            }
            return bounds;
        }

        public override IEnumerable<string> CommandString()
        {
            // Six slots per circle, so circle k fills indices 6k to 6k+5. Two circles give twelve
            // values.
            double[] data = new double[DetectionCircles.Count * 6];
            int index = 0;
            foreach (Circle3D circle in DetectionCircles)
            {
                // Radius is written here, not diameter, and only the Y and Z rotations follow,
                // converted to degrees. The X rotation is not written.
                data[index * 6 + 0] = circle.Radius;
                data[index * 6 + 1] = Helper.ToDeg(circle.Rotation.Y);
                data[index * 6 + 2] = Helper.ToDeg(circle.Rotation.Z);

                data[index * 6 + 3] = circle.Translation.X;
                data[index * 6 + 4] = circle.Translation.Y;
                data[index * 6 + 5] = circle.Translation.Z;
                index++;
            }
            yield return ShapeDefinition.CommandString(Aspect, "PlaceDetectionCircles", data);
        }

        public override int TriangleCount(int quality)
        {
            // No mesh is generated for this shape, so the count is 0 for every quality.
            return 0;
        }
    }
}
