/*
 * Base for every detectable shape. It holds display data (visibility, name, path, color and
 * aspect), declares the capability flags and the feature queries each shape answers, and supplies
 * shared helpers. Subclasses report through the Supports flags which queries they can serve;
 * GetBounds checks SupportsBounds and then builds the full mesh. CommandString formats a command
 * line as the aspect, the command name and the numeric arguments. Clone and Transform change the
 * pose through the abstract Rotation and Translation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;


namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public abstract class ShapeDefinition
    {
        public bool Visible = true;
        public string Name;
        public string Path;

        public Color32? Color;

        public int Aspect;

        public abstract Dimension Dimension { get; }
        public abstract ShapeType ShapeType { get; }
        public abstract bool SupportsCircles { get; }
        public abstract bool SupportsEdges { get; }
        public abstract bool SupportsHandles { get; }
        public abstract bool SupportsCornerPoints { get; }
        public abstract bool SupportsMidPoints { get; }
        public abstract bool SupportsMeshGeneration { get; }
        public abstract bool SupportsBounds { get; }
        public abstract bool SupportsCenter { get; }

        /// <summary>
        /// Defaults to whether a mesh can be built; subclasses may override it, as
        /// SmartControlPointShapeDefinition does.
        /// </summary>
        public virtual bool SupportsCollider => this.SupportsMeshGeneration;
        /// <summary>
        /// Derived from Dimension alone, so only two-dimensional shapes report path support.
        /// </summary>
        public bool SupportsPathGeneration => this.Dimension == Dimension.TwoD;

        public abstract Vector3D Rotation { get; set; }
        public abstract Vector3D Translation { get; set; }

        protected ShapeDefinition()
        {
        }

        public abstract IEnumerable<string> CommandString();

        public abstract IEnumerable<Circle3D> GetCircles();

        public abstract IEnumerable<Polygon3D> GetEdges();

        public abstract IEnumerable<AngularHandleShapeDefinition> GetAngularHandles();

        public abstract IEnumerable<LinearHandleShapeDefinition> GetLinearHandles();

        public abstract IEnumerable<Vector3D> GetCornerPoints();

        public abstract IEnumerable<Vector3D> GetMidPoints();

        public abstract PseudoMesh GetMesh(int quality);

        public abstract IEnumerable<Vector2D> GetPath(int quality);

        public abstract Vector3D GetCenter();

        public abstract int TriangleCount(int quality);

        public abstract Colliders.Collider GetCollider();

        /// <summary>
        /// Builds space-separated text. For example, aspect 2, command PlaceSphere and argument
        /// 10.12345 give "2 PlaceSphere 10.123".
        /// </summary>
        protected static string CommandString(int aspect, string command, params double[] parameters)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.Append(aspect);
            stringBuilder.Append(" ");
            stringBuilder.Append(command);

            for (int i = 0; i <= parameters.Length - 1; i++)
            {
                stringBuilder.Append(" ");
                AppendNumericParameterToCommandString(parameters[i], stringBuilder);
            }

            return stringBuilder.ToString();
        }

        protected static void AppendNumericParameterToCommandString(double numericValue, StringBuilder stringBuilder)
        {
            if (double.IsNaN(numericValue))
            {
                // NaN is written as 0.001. The float literal is not exactly 0.001, but the
                // rounding below turns it into 0.001.
                numericValue = 0.001f;
            }

            // Rounds to three decimals using Math.Round's default midpoint-to-even rule. The
            // invariant culture keeps a period as the decimal separator whatever the machine's
            // locale.
            numericValue = Math.Round(numericValue, 3);
            stringBuilder.Append(numericValue.ToString(CultureInfo.InvariantCulture));
        }

        public virtual BoundsD GetBounds(int quality, bool swapYWithZ)
        {
            if (!this.SupportsBounds)
            {
                throw new System.NotSupportedException();
            }

            // Bounds come from a full mesh at the given quality, so the cost grows with quality.
            return this.GetMesh(quality).GetBounds(swapYWithZ);
        }

        public void SetColor(byte r, byte g, byte b, byte a)
        {
            this.Color = new Color32(r, g, b, a);
        }

        public ShapeDefinition Clone(Vector3D rotation, Vector3D translation)
        {
            // MemberwiseClone is shallow: reference fields such as lists stay shared with the
            // original, and only the pose is replaced.
            var clone = (ShapeDefinition)MemberwiseClone();
            clone.Translation = translation;
            clone.Rotation = rotation;

            return clone;
        }

        public virtual void Transform(Vector3D rotation, Vector3D translation)
        {
            var m2 = new Matrix4D(rotation, translation);
            var m1 = new Matrix4D(this.Rotation, this.Translation);

            // m2 is applied after the current pose.
            var combined = m2 * m1;

            // The new rotation is read back from the combined matrix, while the new position is
            // the old position moved by m2 alone.
            this.Rotation = combined.Angles();
            this.Translation = m2.Transform(this.Translation);
        }
    }
}
