/*
 * Holds an extruded-text shape's text, its two numbers and its placement, and turns them back into
 * a placement command with the rotation in degrees. Every Supports flag is false, and each
 * geometry method throws NotSupportedException, so a caller must test the matching flag before
 * calling one.
 */
using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    /// <summary>
    /// Text (or the texture naming it) with two numbers and a placement. It only holds and writes
    /// its values: no text outline is traced here, so mesh, bounds and every geometry query are
    /// unsupported and throw.
    /// </summary>
    public class ExtrudedTextShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Kept exactly as passed in, with no check for null or empty text, and written out as the
        /// second CommandString line.
        /// </summary>
        public readonly string TextOrTexture;
        /// <summary>
        /// Value1 and Value2 are written to the command unchanged, with no degree conversion,
        /// unlike the rotation.
        /// </summary>
        public readonly double Value1;
        public readonly double Value2;

        /// <summary>
        /// Rotation is in radians, since CommandString converts each component with Helper.ToDeg;
        /// Translation is written unconverted.
        /// </summary>
        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;
        public override ShapeType ShapeType => ShapeType.ExtrudedText;
        public override bool SupportsCircles => false;
        public override bool SupportsEdges => false;
        public override bool SupportsHandles => false;
        public override bool SupportsCornerPoints => false;
        public override bool SupportsMidPoints => false;
        public override bool SupportsMeshGeneration => false;
        public override bool SupportsBounds => false;
        public override bool SupportsCenter => false;

        /// <summary>
        /// Stores every value without a check; Aspect goes to the base class and is the first
        /// argument CommandString passes on.
        /// </summary>
        public ExtrudedTextShapeDefinition(int aspect, string textOrTexture, double value1, double value2, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            TextOrTexture = textOrTexture;
            Value1 = value1;
            Value2 = value2;
            Rotation = rotation;
            Translation = translation;
        }

        /// <summary>
        /// The collider receives this whole definition, although this class gives it no mesh or
        /// bounds to work from.
        /// </summary>
        public override Collider GetCollider()
        {
            return new ExtrudedTextCollider(this);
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
        /// Throws to match SupportsMeshGeneration being false, so mesh callers must test that flag
        /// first.
        /// </summary>
        public override PseudoMesh GetMesh(int quality)
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotSupportedException();
        }

        public override Vector3D GetCenter()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Two lines, as PrimitivesReader reads them: the command, then the text verbatim.
        /// </summary>
        public override IEnumerable<string> CommandString()
        {
            // Value1 and Value2 come first, then the rotation in degrees, then the translation;
            // the text follows as its own line.
            yield return CommandString(Aspect, "PlaceExtrudedText", Value1, Value2,
                Helper.ToDeg(Rotation.X), Helper.ToDeg(Rotation.Y), Helper.ToDeg(Rotation.Z), Translation.X, Translation.Y, Translation.Z);
            yield return TextOrTexture;
        }

        /// <summary>
        /// Throws as well, so a triangle total summed over shapes has to skip any shape that cannot
        /// build a mesh.
        /// </summary>
        public override int TriangleCount(int quality)
        {
            throw new NotSupportedException();
        }
    }
}
