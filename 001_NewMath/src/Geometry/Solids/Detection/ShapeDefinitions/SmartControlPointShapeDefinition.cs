/*
 * Turns a body into a control-point marker whose only working geometry is a small sphere mesh. It
 * also declares a piping connector type that takes all its behavior from its base. The sphere's
 * size comes from the body's GlobalScale, and the mesh is delegated to
 * SphereShapeDefinition.PlaceSphere with the body's pose and color.
 */
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;


namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    /// <summary>
    /// A control point is drawn as a small sphere; only the mesh is provided, and
    /// most other members throw.
    /// </summary>
    public class SmartControlPointShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Divided by ten in GetMesh to give the sphere's diameter; for example, 5.0 yields 0.5.
        /// </summary>
        public readonly double GlobalScale;

        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }

        /// <summary>
        /// Visible is not copied and keeps the base default of true.
        /// </summary>
        public SmartControlPointShapeDefinition(Solids.Body body)
        {
            this.Name = body.Name;
            this.Path = body.Path;
            this.GlobalScale = body.GlobalScale;
            this.Aspect = body.Aspect;
            this.Color = body.Color;
            this.Rotation = body.Rotation;
            this.Translation = body.Translation;
        }

        /// <summary>
        /// Returned even though SupportsCollider reports false.
        /// </summary>
        public override Colliders.Collider GetCollider()
        {
            return new SmartControlPointCollider();
        }

        public override Dimension Dimension => Dimension.ThreeD;
        public override ShapeType ShapeType => ShapeType.SmartControlPoint;
        public override bool SupportsCircles => false;
        public override bool SupportsEdges => false;
        public override bool SupportsHandles => false;
        public override bool SupportsCornerPoints => false;
        public override bool SupportsMidPoints => false;
        public override bool SupportsMeshGeneration => true;
        /// <summary>
        /// Overrides the base default, which would follow SupportsMeshGeneration and report true.
        /// </summary>
        public override bool SupportsCollider => false;
        public override bool SupportsBounds => false;
        public override bool SupportsCenter => false;

        public override IEnumerable<string> CommandString()
        {
            throw new System.NotImplementedException();
        }

        public override IEnumerable<Circle3D> GetCircles()
        {
            throw new System.NotImplementedException();
        }

        public override IEnumerable<Polygon3D> GetEdges()
        {
            throw new System.NotImplementedException();
        }

        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            throw new System.NotImplementedException();
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            throw new System.NotImplementedException();
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            throw new System.NotSupportedException();
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            throw new System.NotSupportedException();
        }

        public override PseudoMesh GetMesh(int quality)
        {
            // The quality argument is ignored, and a fixed 4 is passed as the sphere's edges
            // value.
            return SphereShapeDefinition.PlaceSphere(this.GlobalScale / 10, Rotation.X, Rotation.Y, Rotation.Z, Translation.X,
                                          Translation.Y, Translation.Z, 4, Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new System.NotImplementedException();
        }

        public override Vector3D GetCenter()
        {
            throw new System.NotImplementedException();
        }

        public override int TriangleCount(int quality)
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>
    /// Adds no members; its body constructor only forwards to PipingConnectorShapeDefinition.
    /// </summary>
    public class SmartPipingConnectorShapeDefinition : PipingConnectorShapeDefinition
    {
        public SmartPipingConnectorShapeDefinition(Solids.Body body) : base(body)
        { }
    }
}
