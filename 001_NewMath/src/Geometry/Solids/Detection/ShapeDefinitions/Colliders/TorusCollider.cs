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
        /// The offset is not used here, so the test is exact to the tube surface.
        /// </summary>
        public override bool Contains( Vector3D vector3D, double offset)
        {
            var newPoint = this._inverse.Transform(vector3D);
            if (newPoint.Z < -this._torusShapeDefinition.Diameter / 2 || newPoint.Z > this._torusShapeDefinition.Diameter / 2)
            {
                return false;
            }

            // This gives the tube's half-width in the XY plane at height Z. The Z check above
            // keeps the square root argument non-negative.
            var zoffset = Math.Sqrt(Math.Pow(this._torusShapeDefinition.Diameter / 2, 2) - Math.Pow(newPoint.Z, 2));

            var vector = new Vector3D(newPoint.X, newPoint.Y - this._torusShapeDefinition.Radius, 0);

            if (vector.Magnitude < this._torusShapeDefinition.Radius - zoffset)
            {
                return false;
            }

            if (vector.Magnitude > this._torusShapeDefinition.Radius + zoffset)
            {
                return false;
            }

            // The angle is measured around the centre from the local origin direction. It ranges
            // from -π to π, and only 0..Angle in radians is accepted.
            var angle = Math.Atan2(vector.X,-vector.Y);
            if (angle > this._torusShapeDefinition.Angle)
            {
                return false;
            }

            if (angle < 0)
            {
                return false;
            }
            return true;
        }
    }
}
