/*
 * Represents a body as a point, meshed as a small sphere at the body's Translation. The sphere is
 * sized GlobalScale / 10 and built at fixed quality 4, and its centre is that same Translation.
 * Only mesh generation and centre are reported as supported, and most other getters throw.
 */
using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class PointShapeDefinition : ShapeDefinition
    {
        public readonly double GlobalScale;
        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }

        /// <summary>
        /// Copies only name, path, scale, aspect, colour and placement from the body; no dimensions
        /// are read.
        /// </summary>
        public PointShapeDefinition(Solids.Body body)
        {
            Name = body.Name;
            Path = body.Path;
            GlobalScale = body.GlobalScale;
            Aspect = body.Aspect;
            Color = body.Color;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        public override Collider GetCollider()
        {
            return new PointCollider();
        }

        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.Point;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => false;

        public override bool SupportsHandles => false;

        public override bool SupportsCornerPoints => false;

        public override bool SupportsMidPoints => false;

        public override bool SupportsMeshGeneration => true;

        public override bool SupportsCollider => false;

        public override bool SupportsBounds => false;

        public override bool SupportsCenter => true;

        public override IEnumerable<string> CommandString()
        {
            throw new NotImplementedException();
        }

        public override IEnumerable<Circle3D> GetCircles()
        {
            throw new NotImplementedException();
        }

        public override IEnumerable<Polygon3D> GetEdges()
        {
            throw new NotImplementedException();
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
            throw new NotImplementedException();
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The requested quality is ignored, so the sphere's tessellation stays fixed; with
        /// GlobalScale 1 the size argument is 0.1.
        /// </summary>
        public override PseudoMesh GetMesh(int quality)
        {
            return SphereShapeDefinition.PlaceSphere(GlobalScale / 10,
    Rotation.X, Rotation.Y, Rotation.Z,
    Translation.X, Translation.Y, Translation.Z, 4, Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The point's position is its translation alone; Rotation has no effect on it.
        /// </summary>
        public override Vector3D GetCenter()
        {
            return Translation;
        }

        public override int TriangleCount(int quality)
        {
            throw new NotImplementedException();
        }
    }
}
