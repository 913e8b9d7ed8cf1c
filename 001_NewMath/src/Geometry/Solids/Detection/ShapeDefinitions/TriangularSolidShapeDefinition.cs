/*
 * Defines a triangular prism that rotates and translates like the other shape definitions but
 * answers only mesh, bounds, collider, command and triangle-count queries. GetMesh hands the
 * right-triangle profile to ExtrudedSolidShapeDefinition.PlaceExtrudedSolid rather than building
 * faces itself. CommandString writes the same values back as a PlaceTriangularSolid command. The
 * other getters throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    /// <summary>
    /// Prism of triangular section running along local X from 0 to Length1. The section is the
    /// right triangle with legs Length2 along local Y and Length3 along local Z, its right angle
    /// on the axis, so two side faces are flat and one is sloped.
    /// </summary>
    public class TriangularSolidShapeDefinition : ShapeDefinition
    {
        public readonly double Length1;
        public readonly double Length2;
        public readonly double Length3;

        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }

        /// <summary>
        /// Each Supports flag set to false pairs with a getter below that throws
        /// NotSupportedException. SupportsMeshGeneration is true because GetMesh is answered.
        /// </summary>
        public override Dimension Dimension => Dimension.ThreeD;
        public override ShapeType ShapeType => ShapeType.TriangularSolid;
        public override bool SupportsCircles => false;
        public override bool SupportsEdges => false;
        public override bool SupportsHandles => false;
        public override bool SupportsCornerPoints => false;
        public override bool SupportsMidPoints => false;
        public override bool SupportsMeshGeneration => true;
        public override bool SupportsBounds => true;
        public override bool SupportsCenter => false;

        /// <summary>
        /// Rotation is taken in radians: CommandString turns each component into degrees with
        /// Helper.ToDeg, while the lengths and translation are written unchanged.
        /// </summary>
        public TriangularSolidShapeDefinition(int aspect, double length1, double length2, double length3, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Length1 = length1;
            Length2 = length2;
            Length3 = length3;
            Rotation = rotation;
            Translation = translation;
        }

        public override Collider GetCollider()
        {
            return new TriangularSolidCollider(this);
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

        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Extrudes the counter-clockwise profile (0, 0), (Length2, 0), (0, Length3) by Length1,
        /// with no spline and no holes.
        /// </summary>
        public override PseudoMesh GetMesh(int quality)
        {
            // The flat array holds x, y pairs of the profile, so Length2 = 2 and Length3 = 1 give
            // the corners (0, 0), (2, 0) and (0, 1); quality and Color are passed on unchanged.
            return ExtrudedSolidShapeDefinition.PlaceExtrudedSolid(0, Length1, Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z,
                new[] { 0, 0, Length2, 0, 0, Length3 }, quality, null, true, Color);
        }

        /// <summary>
        /// GetPath throws although no Supports flag names it, so callers cannot test for it
        /// beforehand.
        /// </summary>
        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotSupportedException();
        }

        public override Vector3D GetCenter()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<string> CommandString()
        {
            // A Rotation.X of π/2 is written as 90, so the command carries degrees, as the
            // constructor's radians converted back.
            yield return CommandString(Aspect, "PlaceTriangularSolid", Length1, Length2, Length3,
                Helper.ToDeg(Rotation.X), Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z), Translation.X, Translation.Y, Translation.Z);
        }

        /// <summary>
        /// Quality is ignored: the profile has three straight sides and nothing to subdivide, so
        /// the count is 2 ends × 1 + 3 side faces × 2 = 8.
        /// </summary>
        public override int TriangleCount(int quality)
        {
            // One triangle per end and two per side face.
            return 8;
        }
    }
}
