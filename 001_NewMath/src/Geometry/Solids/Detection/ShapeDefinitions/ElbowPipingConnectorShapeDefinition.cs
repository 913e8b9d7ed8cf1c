/*
 * Describes an elbow piping connector whose only working output is a mesh. GetMesh hands the
 * global scale, rotation, translation and colour copied from a Body to
 * PipingConnectorShapeDefinition.PlaceDummyConnector. Every Supports flag except
 * SupportsMeshGeneration is false, and the geometry queries, command string and triangle count
 * throw, so callers must check the flags before calling them.
 */
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class ElbowPipingConnectorShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Read only by GetMesh, which passes it to the dummy-connector builder.
        /// </summary>
        public readonly double GlobalScale;

        public sealed override Vector3D Rotation { get; set; }

        public sealed override Vector3D Translation { get; set; }


        /// <summary>
        /// Copies the values GetMesh needs; Visible is not copied.
        /// </summary>
        public ElbowPipingConnectorShapeDefinition(Solids.Body body)
        {
            Name = body.Name;
            Path = body.Path;
            GlobalScale = body.GlobalScale;
            Aspect = body.Aspect;
            Color = body.Color;
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        /// <summary>
        /// Builds the collider without this definition, while SupportsCollider reports false.
        /// </summary>
        public override Collider GetCollider()
        {
            return new ElbowPipingConnectorCollider();
        }

        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.ElbowPipingConnector;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => false;

        public override bool SupportsHandles => false;

        public override bool SupportsCornerPoints => false;

        public override bool SupportsMidPoints => false;

        /// <summary>
        /// The only capability reported as true.
        /// </summary>
        public override bool SupportsMeshGeneration => true;

        public override bool SupportsCollider => false;

        public override bool SupportsBounds => false;

        public override bool SupportsCenter => false;

        /// <summary>
        /// Throws, like the geometry queries below it.
        /// </summary>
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

        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            throw new NotImplementedException();
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The two handle queries throw NotSupportedException, while the other queries throw
        /// NotImplementedException.
        /// </summary>
        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Draws the shared dummy connector from PipingConnectorShapeDefinition, scaled by
        /// GlobalScale and placed by Rotation and Translation.
        /// </summary>
        public override PseudoMesh GetMesh(int quality)
        {
            return PipingConnectorShapeDefinition.PlaceDummyConnector(GlobalScale, Rotation.X, Rotation.Y, Rotation.Z,
                Translation.X, Translation.Y, Translation.Z, Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotImplementedException();
        }

        public override Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }

        public override int TriangleCount(int quality)
        {
            throw new NotImplementedException();
        }
    }
}
