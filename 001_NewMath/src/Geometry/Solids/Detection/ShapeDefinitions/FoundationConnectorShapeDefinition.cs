/*
 * Represents a body as a three-dimensional foundation connector whose only generated geometry is a
 * placeholder mesh. The constructor copies name, path, global scale, aspect, color, rotation and
 * translation from the body. GetMesh then hands the scale, the three rotation and three
 * translation components and the color to PipingConnectorShapeDefinition.PlaceDummyConnector. The
 * capability flags report mesh generation as the only supported feature.
 */
using System.Collections.Generic;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids;
using NewMath.Algebra;
using UnityEngine;
using System;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class FoundationConnectorShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Set once in the constructor from the body; it is the only size value the placeholder
        /// mesh receives.
        /// </summary>
        public readonly double GlobalScale;

        /// <summary>
        /// Rotation and Translation are sealed here, so subclasses cannot change how the pose is
        /// stored; GetMesh unpacks both into their X, Y and Z components.
        /// </summary>
        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }

        /// <summary>
        /// No dimension values of the body are read, so two bodies with equal scale, pose and color
        /// yield the same mesh.
        /// </summary>
        public FoundationConnectorShapeDefinition(Solids.Body body)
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
            // The collider is created without a reference to this definition, so it gets none of
            // its scale, pose or color.
            return new FoundationConnectorCollider();
        }

        public override Dimension Dimension
        {
            get { return Dimension.ThreeD; }
        }

        public override ShapeType ShapeType
        {
            get { return ShapeType.FoundationConnector; }
        }

        public override bool SupportsCircles { get { return false; } }
        public override bool SupportsEdges { get { return false; } }
        public override bool SupportsHandles { get { return false; } }
        public override bool SupportsCornerPoints { get { return false; } }
        public override bool SupportsMidPoints { get { return false; } }
        /// <summary>
        /// Mesh generation is the only capability flag that returns true here.
        /// </summary>
        public override bool SupportsMeshGeneration { get { return true; } }
        public override bool SupportsCollider { get { return false; } }
        public override bool SupportsBounds { get { return false; } }
        public override bool SupportsCenter { get { return false; } }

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

        public override PseudoMesh GetMesh(int quality)
        {
                // The quality argument is not used, so every quality level produces the same
                // placeholder mesh; rotation is passed as X, Y, Z, followed by translation X, Y, Z
                // and then the color.
                return PipingConnectorShapeDefinition.PlaceDummyConnector(GlobalScale, Rotation.X, Rotation.Y, Rotation.Z,
                    Translation.X, Translation.Y, Translation.Z, Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotImplementedException();
        }

        public override Vector3D GetCenter()
        {
            throw new System.NotImplementedException();
        }

        public override int TriangleCount(int quality)
        {
            throw new NotImplementedException();
        }
    }
}
