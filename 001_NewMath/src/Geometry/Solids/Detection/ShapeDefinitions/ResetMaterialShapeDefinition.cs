/*
 * Represents a reset-material command that carries only an aspect and no geometry. Its collider is
 * a ColorCollider, its mesh count is zero triangles, and its command string is the bare
 * ResetMaterial command. Every Supports flag is false, and all of the geometry queries throw.
 */
using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using NewMath.Geometry.Solids;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class ResetMaterialShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Settable but not read by any code here; nothing in this class is built from a transform.
        /// </summary>
        public override Vector3D Rotation { get; set; }
        public override Vector3D Translation { get; set; }

        public override Dimension Dimension
        {
            get
            {
                return Dimension.ThreeD;
            }
        }

        public override ShapeType ShapeType
        {
            get
            {
                return ShapeType.ResetMaterial;
            }
        }

        /// <summary>
        /// All Supports flags are false, matching the geometry queries below that throw instead of
        /// returning results.
        /// </summary>
        public override bool SupportsCircles
        {
            get { return false; }
        }

        public override bool SupportsEdges
        {
            get { return false; }
        }

        public override bool SupportsHandles
        {
            get { return false; }
        }

        public override bool SupportsCornerPoints
        {
            get { return false; }
        }

        public override bool SupportsMidPoints
        {
            get { return false; }
        }

        public override bool SupportsMeshGeneration
        {
            get { return false; }
        }

        public override bool SupportsBounds
        {
            get { return false; }
        }

        public override bool SupportsCenter
        {
            get { return false; }
        }

        /// <summary>
        /// Only Aspect is set; Visible, Color, Name and Path are not assigned here.
        /// </summary>
        public ResetMaterialShapeDefinition(int aspect)
        {
            Aspect = aspect;
        }

        public override Collider GetCollider()
        {
            // Returns a ColorCollider built without any reference to this definition, which
            // carries no dimensions.
            return new ColorCollider();
        }

        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            throw new NotImplementedException();
        }

        public override PseudoMesh GetMesh(int quality)
        {
            throw new NotSupportedException();
        }
        
        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotImplementedException();
        }
        
        public override Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }

        public override IEnumerable<Circle3D> GetCircles()
        {
            throw new NotSupportedException();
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

        public override IEnumerable<string> CommandString()
        {
            // Only the aspect is written, with no numeric arguments.
            yield return ShapeDefinition.CommandString(Aspect, "ResetMaterial");
        }
        public override int TriangleCount(int quality)
        {
            // Zero regardless of quality, consistent with SupportsMeshGeneration being false.
            return 0;
        }
    }
}
