/*
 * Turns a body into a three-dimensional hanger connector definition that stores only identity,
 * global scale, aspect, color and pose, all copied in the constructor. GetMesh is the one geometry
 * output. It forwards the scale, the rotation components, the translation components and the color
 * to PipingConnectorShapeDefinition.PlaceDummyConnector, so the hanger gets the same placeholder
 * mesh as the foundation connector. The capability flags mark only mesh generation as supported.
 */
using System.Collections.Generic;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids;
using NewMath.Algebra;
using System;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class HangerConnectorShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Copied from the body and used only as the scale handed to the placeholder mesh.
        /// </summary>
        public readonly double GlobalScale;

        /// <summary>
        /// Both properties are sealed overrides; GetMesh reads their X, Y and Z components one by
        /// one.
        /// </summary>
        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }

        /// <summary>
        /// Dimension values of the body are not read; only scale, pose and color affect the mesh.
        /// </summary>
        public HangerConnectorShapeDefinition(Solids.Body body)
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
            // A new HangerConnectorCollider is built on each call and gets no reference to this
            // definition or its pose.
            return new HangerConnectorCollider();
        }

        public override Dimension Dimension
        {
            get { return Dimension.ThreeD; }
        }

        public override ShapeType ShapeType
        {
            get { return ShapeType.HangerConnector; }
        }

        public override bool SupportsCircles { get { return false; } }
        public override bool SupportsEdges { get { return false; } }
        public override bool SupportsHandles { get { return false; } }
        public override bool SupportsCornerPoints { get { return false; } }
        public override bool SupportsMidPoints { get { return false; } }
        /// <summary>
        /// Only mesh generation reports true among the capability flags.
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
                // quality is ignored; the arguments are scale, rotation X, Y, Z, translation X, Y,
                // Z and color, in that order.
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
