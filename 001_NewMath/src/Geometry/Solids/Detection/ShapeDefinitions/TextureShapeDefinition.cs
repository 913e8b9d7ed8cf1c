/*
 * Represents a texture setting rather than a solid: a texture identifier and a projection type,
 * plus rotation and translation for projections that need placement. Every Supports flag is false,
 * and the collider, mesh, path, points, circles, edges and handles all throw
 * NotSupportedException. The only output is CommandString, which emits one SetTexture command.
 * ParseProjectionType and ProjectionTypeToString convert between the enum and the keywords "UV",
 * "Spherical" and "Cube" in both directions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class TextureShapeDefinition : ShapeDefinition
    {
        #region public properties

        /// <summary>
        /// A public mutable field that CommandString reads at enumeration time, so changes made
        /// before enumerating show up in the output.
        /// </summary>
        public TextureProjectionType ProjectionType;

        /// <summary>
        /// Written into the command verbatim after SetTexture, with no quoting or escaping.
        /// </summary>
        public string TextureIdentifier;

        public sealed override Vector3D Rotation { get; set; }

        public sealed override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.Texture;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => false;

        public override bool SupportsHandles => false;

        public override bool SupportsCornerPoints => false;

        public override bool SupportsMidPoints => false;

        public override bool SupportsMeshGeneration => false;

        public override bool SupportsBounds => false;

        public override bool SupportsCenter => false;

        #endregion

        #region constructors

        /// <summary>
        /// Sets only the texture fields and the placement; Visible, Color, Name and Path are not
        /// touched here.
        /// </summary>
        public TextureShapeDefinition(int aspect, string textureIdentifier, TextureProjectionType projectionType, Vector3D rotation, Vector3D translation)
        {
            TextureIdentifier = textureIdentifier;
            Aspect = aspect;
            ProjectionType = projectionType;
            Rotation = rotation;
            Translation = translation;
        }

        #endregion

        #region methods

        public override Collider GetCollider()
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

        /// <summary>
        /// Unknown has no keyword: parsing never returns it, and converting it to a string throws.
        /// </summary>
        public enum TextureProjectionType
        {
            Unknown,

            Uv,

            Spherical,

            Cube
        }
        /// <summary>
        /// Matching is exact and case-sensitive, so "uv" or "cube" throw. A null string also falls
        /// to the default branch and throws ArgumentOutOfRangeException carrying the given value.
        /// </summary>
        public static TextureProjectionType ParseProjectionType(string projectionType)
        {

            switch (projectionType)
            {
                case "UV":
                    return TextureProjectionType.Uv;
                case "Spherical":
                    return TextureProjectionType.Spherical;
                case "Cube":
                    return TextureProjectionType.Cube;
                default:
                    throw new ArgumentOutOfRangeException(nameof(projectionType), projectionType, null);
            }
        }

        /// <summary>
        /// Inverse of ParseProjectionType for the three named values, so a round trip gives back
        /// the same keyword.
        /// </summary>
        public static string ProjectionTypeToString(TextureProjectionType projectionType)
        {
            switch (projectionType)
            {
                case TextureProjectionType.Uv:
                    return "UV";
                case TextureProjectionType.Spherical:
                    return "Spherical";
                case TextureProjectionType.Cube:
                    return "Cube";
                default:
                    throw new ArgumentOutOfRangeException(nameof(projectionType), projectionType, null);
            }
        }

        /// <summary>
        /// As an iterator, this runs nothing until enumerated, so an Unknown ProjectionType throws
        /// only then. Example: aspect 2, identifier wood and UV give "2 SetTexture wood UV". Cube
        /// and Spherical append three rotation angles in degrees and three translation values, each
        /// after one space.
        /// </summary>
        public override IEnumerable<string> CommandString()
        {
            var sb = new StringBuilder();
            sb.Append(Aspect);
            sb.Append(" SetTexture ");
            sb.Append(TextureIdentifier);
            sb.Append(" " + ProjectionTypeToString(ProjectionType));
            // UV takes no placement parameters, so Rotation and Translation are left out for it.
            switch (ProjectionType)
            {
                case TextureProjectionType.Cube:
                case TextureProjectionType.Spherical:
                        sb.Append(" ");
                        AppendNumericParameterToCommandString(Helper.ToDeg(Rotation.X), sb);
                        sb.Append(" ");
                            AppendNumericParameterToCommandString(Helper.ToDeg(Rotation.Y), sb);
                            sb.Append(" ");
                            AppendNumericParameterToCommandString(Helper.ToDeg(Rotation.Z), sb);
                            sb.Append(" ");
                            AppendNumericParameterToCommandString(Translation.X, sb);
                            sb.Append(" ");
                            AppendNumericParameterToCommandString(Translation.Y, sb);
                            sb.Append(" ");
                            AppendNumericParameterToCommandString(Translation.Z, sb);

                            break;
            }
            yield return sb.ToString();
        }
        /// <summary>
        /// No mesh is ever produced, so this is zero for any quality.
        /// </summary>
        public override int TriangleCount(int quality)
        {
            return 0; 
        }

        #endregion
    }
}
