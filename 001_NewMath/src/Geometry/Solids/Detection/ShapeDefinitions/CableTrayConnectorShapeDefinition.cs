/*
 * Wraps a body as a cable tray connector whose only output is the same dummy connector mesh used
 * for cable connectors, built from GlobalScale, Rotation, Translation and Color. The constructor
 * copies those values plus Name, Path and Aspect. Everything except GetMesh and GetCollider
 * throws. The collider is created with no arguments, and SupportsCollider stays false.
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
    /// Tray connector that behaves like CableConnectorShapeDefinition: mesh only. All
    /// other queries throw, so callers must gate on the Supports flags.
    /// </summary>
    public class CableTrayConnectorShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Scale forwarded to PlaceDummyConnector in GetMesh.
        /// </summary>
        public readonly double GlobalScale;
        /// <summary>
        /// Sealed, so the constructor's assignments to these virtual properties cannot reach a
        /// subclass override.
        /// </summary>
        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }
        
        public CableTrayConnectorShapeDefinition(Solids.Body body)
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
        /// Returns a fresh collider that receives nothing from this shape.
        /// </summary>
        public override Collider GetCollider()
        {
            return new CableTrayConnectorCollider();
        }

        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.CableTrayConnector;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => false;

        public override bool SupportsHandles => false;

        public override bool SupportsCornerPoints => false;

        public override bool SupportsMidPoints => false;

        public override bool SupportsMeshGeneration => true;

        public override bool SupportsCollider => false;

        public override bool SupportsBounds => false;

        public override bool SupportsCenter => false;

        /// <summary>
        /// No placement command is produced for this shape; the call throws.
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

        /// <summary>
        /// Handle queries throw NotSupportedException and the other unsupported queries throw
        /// NotImplementedException. SupportsHandles is false either way.
        /// </summary>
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
        /// Ignores quality, so every quality level yields the same mesh from scale, pose and color.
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
        /// Throws even though SupportsMeshGeneration is true, so triangle counts are not available
        /// for this shape.
        /// </summary>
        public override int TriangleCount(int quality)
        {
            throw new NotImplementedException();
        }
    }
}
