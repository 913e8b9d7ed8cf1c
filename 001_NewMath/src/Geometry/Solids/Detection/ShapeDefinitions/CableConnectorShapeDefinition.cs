/*
 * Wraps a body as a cable connector whose only output is a mesh. The mesh is built by
 * PipingConnectorShapeDefinition.PlaceDummyConnector from the body's GlobalScale, Rotation,
 * Translation and Color. The constructor copies those values plus Name, Path and Aspect. Every
 * other query either throws or, for GetCollider, returns a collider that receives nothing from
 * this shape.
 */
using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    /// <summary>
    /// Connector that has only a display mesh. Every Supports flag except mesh
    /// generation is false, and the query methods throw, so callers must check the flags first.
    /// </summary>
    public class CableConnectorShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Scale forwarded to the dummy connector mesh in GetMesh; nothing else here reads it.
        /// </summary>
        public readonly double GlobalScale;
        public override Vector3D Rotation { get; set; }
        public override Vector3D Translation { get; set; }

        public CableConnectorShapeDefinition(Solids.Body body)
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
        /// The collider is constructed without this shape, so it carries none of its pose or scale.
        /// </summary>
        public override Collider GetCollider()
        {
            return new CableConnectorCollider();
        }

        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.CableConnector;

        public override bool SupportsBounds => false;

        public override bool SupportsCenter => false;

        public override bool SupportsCircles => false;

        public override bool SupportsCornerPoints => false;

        public override bool SupportsMidPoints => false;

        public override bool SupportsEdges => false;

        public override bool SupportsHandles => false;

        public override bool SupportsMeshGeneration => true;

        public override bool SupportsCollider => false;

        /// <summary>
        /// No placement command is produced for this shape; calling it throws.
        /// </summary>
        public override IEnumerable<string> CommandString()
        {
            throw new NotImplementedException();
        }

        public override IEnumerable<Circle3D> GetCircles()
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

        public override IEnumerable<Polygon3D> GetEdges()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Handle queries throw NotSupportedException and the other unsupported queries throw
        /// NotImplementedException. In both cases the flag for that feature is false.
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
        /// Ignores quality; the mesh depends only on scale, pose and color.
        /// </summary>
        public override PseudoMesh GetMesh(int quality)
        {
            return PipingConnectorShapeDefinition.PlaceDummyConnector(GlobalScale, Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotImplementedException();
        }

        public override Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws even though a mesh can be generated, so this shape cannot report a triangle
        /// count.
        /// </summary>
        public override int TriangleCount(int quality)
        {
            throw new NotImplementedException();
        }
    }
}
