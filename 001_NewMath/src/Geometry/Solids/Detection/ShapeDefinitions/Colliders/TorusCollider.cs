using System;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    /// <summary>
    /// Circular-section torus sector. The tube diameter is Diameter, the sweep is centred at (0,
    /// Radius), and the sweep angle is Angle.
    /// </summary>
    public class TorusCollider : Collider
    {
        private readonly TorusShapeDefinition _torusShapeDefinition;
        private Matrix4D _inverse;

        public TorusCollider(TorusShapeDefinition torusShapeDefinition)
        {
            this._torusShapeDefinition = torusShapeDefinition;
            this._inverse = new Matrix4D(this._torusShapeDefinition.Rotation, this._torusShapeDefinition.Translation)
                .Inverse;
        }

        /// <summary>
        /// The offset widens the tube radius.
        /// </summary>
        public override bool Contains( Vector3D point, double offset)
        {
            var newPoint = this._inverse.Transform(point);
            // The mesh scales the tube's Z by AspectRatio1, so Z is scaled back to a round section.
            newPoint.Z = newPoint.Z / this._torusShapeDefinition.AspectRatio1;
            if (newPoint.Z < -(this._torusShapeDefinition.Diameter / 2 + offset) || newPoint.Z > this._torusShapeDefinition.Diameter / 2 + offset)
            {
                return false;
            }

            // This gives the tube's half-width in the XY plane at height Z. The Z check above
            // keeps the square root argument non-negative.
            var zoffset = Math.Sqrt(Math.Pow(this._torusShapeDefinition.Diameter / 2 + offset, 2) - Math.Pow(newPoint.Z, 2));

            var vector = new Vector3D(newPoint.X, newPoint.Y - this._torusShapeDefinition.Radius, 0);

            if (vector.Magnitude < this._torusShapeDefinition.Radius - zoffset)
            {
                return false;
            }

            if (vector.Magnitude > this._torusShapeDefinition.Radius + zoffset)
            {
                return false;
            }

            // The angle is measured around the centre from the local origin direction. A negative
            // angle is taken a full turn on, so it ranges from 0 to 2π, and only 0..Angle in
            // radians is accepted.
            var angle = Math.Atan2(vector.X,-vector.Y);
            if (angle < 0)
            {
                angle += 2 * Math.PI;
            }

            if (angle > this._torusShapeDefinition.Angle)
            {
                return false;
            }
            return true;
        }
    }
}
