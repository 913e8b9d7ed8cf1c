using System;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    /// <summary>
    /// A torus sector with a rectangular cross-section: Length1 wide radially, Length2 tall in
    /// local Z, centred on Radius.
    /// </summary>
    public class RectangularTorusCollider : Collider
    {
        private readonly RectangularTorusShapeDefinition _rectangularTorusShapeDefinition;
        private Matrix4D _inverse;

        public RectangularTorusCollider(RectangularTorusShapeDefinition rectangularTorusShapeDefinition)
        {
            this._rectangularTorusShapeDefinition = rectangularTorusShapeDefinition;
            this._inverse = new Matrix4D(this._rectangularTorusShapeDefinition.Rotation, this._rectangularTorusShapeDefinition.Translation)
                .Inverse;
        }

        /// <summary>
        /// The offset widens the Z range and both radius limits.
        /// </summary>
        public override bool Contains( Vector3D point, double offset)
        {
            var newPoint = this._inverse.Transform(point);
            if (newPoint.Z < -this._rectangularTorusShapeDefinition.Length2 / 2-offset || newPoint.Z > this._rectangularTorusShapeDefinition.Length2 / 2+offset)
            {
                return false;
            }

            // The sweep centre sits at (0, Radius) in local coordinates, so the sweep passes
            // through the local origin.
            var vector = new Vector3D(newPoint.X, newPoint.Y - this._rectangularTorusShapeDefinition.Radius, 0);

            // Points closer to the centre than Radius - Length1/2 lie in the hole. For example,
            // Radius 5 and Length1 2 reject distances below 4.
            if (vector.Magnitude + offset < this._rectangularTorusShapeDefinition.Radius - this._rectangularTorusShapeDefinition.Length1/2)
            {
                return false;
            }

            if (vector.Magnitude-offset > this._rectangularTorusShapeDefinition.Radius + this._rectangularTorusShapeDefinition.Length1 / 2)
            {
                return false;
            }

            // The angle is measured around the centre, starting from the local origin direction.
            // A negative angle is taken a full turn on, so it ranges from 0 to 2π, and only
            // 0..Angle in radians is accepted.
            var angle = Math.Atan2(vector.X,-vector.Y);
            if (angle < 0)
            {
                angle += 2 * Math.PI;
            }

            if (angle > this._rectangularTorusShapeDefinition.Angle)
            {
                return false;
            }
            return true;
        }
    }
}
