/*
 * Holds a planar angular handle: an angle range, the text of the parameter it edits, and the
 * current angle, placed by a rotation about z and a translation in the xy plane. Of the geometry
 * queries only GetPath yields data, an arc of unit radius swept from angle 0 to the current angle
 * and then transformed. GetCollider returns a new AngularHandleCollider, and the other queries
 * throw.
 */
using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.TwoD
{
    public class AngularHandle2DShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Only the Body constructor sets this; otherwise it keeps the default 0.
        /// </summary>
        public readonly double GlobalScale;

        public readonly double Angle1Maximum;

        public readonly double Angle1Minimum;

        public readonly string UsesParameter;

        /// <summary>
        /// Current angle; GetPath sweeps from 0 up to this value.
        /// </summary>
        private readonly double _angle;

        public override Dimension Dimension => Dimension.TwoD;

        public override ShapeType ShapeType => ShapeType.AngularHandle2D;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => false;

        public override bool SupportsHandles => false;

        public override bool SupportsCornerPoints => false;

        public override bool SupportsMidPoints => false;

        public override bool SupportsMeshGeneration => false;

        public override bool SupportsBounds => false;

        public override bool SupportsCenter => false;

        public override Vector3D Rotation { get; set; }

        public override Vector3D Translation { get; set; }

        /// <summary>
        /// Takes the minimum before the maximum. The 2D rotation becomes the z component and the
        /// translation gets z = 0, so the inherited 3D frame stays in the xy plane.
        /// </summary>
        public AngularHandle2DShapeDefinition(int aspect, double angle1Minimum, double angle1Maximum, double angle, string usesParameter, double rotation, Vector2D translation)
        {
            Aspect = aspect;
            Angle1Maximum = angle1Maximum;
            Angle1Minimum = angle1Minimum;
            UsesParameter = usesParameter;
            Rotation = new Vector3D(0, 0, rotation);
            Translation = new Vector3D(translation.X,translation.Y, 0);
            _angle = angle;
        }

        public AngularHandle2DShapeDefinition(Solids.Body body)
        {
            Name = body.Name;
            Path = body.Path;
            GlobalScale = body.GlobalScale;
            Aspect = body.Aspect;
            Color = body.Color;
            Angle1Maximum = body.Angle1Maximum;
            Angle1Minimum = body.Angle1Minimum;
            UsesParameter = body.UsesParameter.Formula;
            _angle = Helper.ToDouble(body.UsesParameter.NumericValue);
            Rotation = body.Rotation;
            Translation = body.Translation;
        }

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
            throw new NotImplementedException();
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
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

        public override PseudoMesh GetMesh(int quality)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// An angle of 0 or below still gives one step and so two points; with angle 0, both points
        /// are the transformed (1, 0).
        /// </summary>
        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            var transform = new Matrix4D(Rotation, Translation);
            // The number of steps is scaled by the share of a full turn, times 1.5, with at least
            // one step, and steps + 1 points run from 0 to the angle. For example, quality 16 and
            // angle PI gives round(12) = 12 steps.
            int steps = (int)Math.Max(Math.Round(quality * _angle / (2 * Math.PI) * 1.5), 1);

            for (int i = 0; i <= steps; i++)
            {
                // Each point advances by _angle / steps. The points lie on a unit circle before the
                // transform.
                var v = transform.Transform(new Vector3D(Math.Cos(i * _angle / steps), Math.Sin(i * _angle / steps))); 
                // Only x and y of the transformed point are kept.
                yield return new Vector2D(v.X, v.Y);
            }
        }

        public override Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }

        public override int TriangleCount(int quality)
        {
            throw new NotImplementedException();
        }

        public override Collider GetCollider()
        {
            return new AngularHandleCollider();
        }
    }
}
