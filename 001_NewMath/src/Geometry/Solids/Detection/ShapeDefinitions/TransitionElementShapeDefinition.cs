/*
 * Describes a straight transition piece and builds its mesh by reusing the eccentric generator,
 * passing zeros for the arguments this shape lacks. The command writes the diameter, the three
 * lengths, the rotation in degrees and the translation. Only mesh generation and bounds are
 * supported; every other geometry query throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    /// <summary>
    /// Concentric transition piece: a Length1 (Y) by Length2 (Z) rectangle at the local origin
    /// joined to a round end of Diameter at X = Length3, neither end tilted. It is the eccentric
    /// transition element with no angles and no offsets.
    /// </summary>
    public class TransitionElementShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Diameter of the round end; it is written first in the command and passed third to the
        /// eccentric generator.
        /// </summary>
        public readonly double Diameter;
        public readonly double Length1;
        public readonly double Length2;
        public readonly double Length3;

        /// <summary>
        /// Rotation is in radians, since CommandString converts each component to degrees;
        /// Translation is written unchanged.
        /// </summary>
        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;
        public override ShapeType ShapeType => ShapeType.TransitionElement;
        public override bool SupportsCircles => false;
        public override bool SupportsEdges => false;
        public override bool SupportsHandles => false;
        public override bool SupportsCornerPoints => false;
        public override bool SupportsMidPoints => false;
        /// <summary>
        /// This flag and SupportsBounds are the only true flags; the methods that throw below match
        /// the false ones.
        /// </summary>
        public override bool SupportsMeshGeneration => true;
        public override bool SupportsBounds => true;
        public override bool SupportsCenter => false;

        /// <summary>
        /// Values are stored unchecked, so a zero or negative size is accepted here and only shows
        /// up in the mesh.
        /// </summary>
        public TransitionElementShapeDefinition(int aspect, double diameter, double length1, double length2, double length3, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Diameter = diameter;
            Length1 = length1;
            Length2 = length2;
            Length3 = length3;
            Rotation = rotation;
            Translation = translation;
        }

        /// <summary>
        /// The collider gets this definition itself, so it reads the same fields the mesh uses.
        /// </summary>
        public override Collider GetCollider()
        {
            return new TransitionElementCollider(this);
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

        public override PseudoMesh GetMesh(int quality)
        {
            // The two leading zeros and the two zeros after Length3 take the place of the angles
            // and offsets. TriangleCount returns 78 for every quality, so any change to how
            // quality is used here has to keep that count in step.
            return EccentricTransitionElementShapeDefinition.PlaceEccentricTransitionElement(0, 0, Diameter, Length1, Length2, Length3, 0, 0, Rotation.X, Rotation.Y, Rotation.Z,
                Translation.X, Translation.Y, Translation.Z, quality, Color);
        }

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
            // No angles or offsets are written, because this shape has none; the order is
            // diameter, the three lengths, the rotation in degrees, then the translation.
            yield return CommandString(Aspect, "PlaceTransitionElement", Diameter, Length1, Length2, Length3,
                Helper.ToDeg(Rotation.X), Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z), Translation.X, Translation.Y, Translation.Z);
        }

        public override int TriangleCount(int quality)
        {
            // The transition element mesh has a fixed 10-degree step: 78 triangles.
            return 78;
        }
    }
}
