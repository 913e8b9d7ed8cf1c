using System;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    /// <summary>
    /// Tests points against a thin arc band in the shape's local frame, with a fixed wall
    /// thickness.
    /// </summary>
    public class ArcCollider : Collider
    {
        private readonly ArcShapeDefinition _arcShapeDefinition;
        private Matrix4D _inverse;

        public ArcCollider(ArcShapeDefinition arcShapeDefinition)
        {
            this._arcShapeDefinition = arcShapeDefinition;
            this._inverse = new Matrix4D(this._arcShapeDefinition.Rotation, this._arcShapeDefinition.Translation)
                .Inverse;
        }

        /// <summary>
        /// The offset widens the band on each side of its fixed wall width.
        /// </summary>
        public override bool Contains( Vector3D point, double offset)
        {
            // The band's full thickness is 0.01 plus the offset on each side, so with no offset
            // points must lie within ±0.005 of the local Z = 0 plane.
            double wall = 0.01 + 2 * offset;
            var newPoint = this._inverse.Transform(point);
            if (newPoint.Z < -wall / 2 || newPoint.Z > wall/2)
            {
                return false;
            }

            // This gives the half-width of the band's circular cross-section at this Z. For
            // example, with no offset Z = 0 gives 0.005 and Z = ±0.005 gives 0. The Z check above
            // keeps the square root argument from going negative.
            var zoffset = Math.Sqrt(Math.Pow(wall / 2, 2) - Math.Pow(newPoint.Z, 2));

            // The arc centre sits at (0, Radius) in local coordinates, so the arc passes through
            // the local origin.
            var vector = new Vector3D(newPoint.X, newPoint.Y - this._arcShapeDefinition.Radius, 0);

            var magnitude = vector.Magnitude;

            if (magnitude < this._arcShapeDefinition.Radius - zoffset)
            {
                return false;
            }

            if (magnitude > this._arcShapeDefinition.Radius + zoffset)
            {
                return false;
            }

            // The angle is measured from the local origin's direction around the centre. A
            // negative angle is taken a full turn on, so it ranges from 0 to 2π, and is compared
            // with Angle, which is taken as radians.
            var angle = Math.Atan2(vector.X,-vector.Y);
            if (angle < 0)
            {
                angle += 2 * Math.PI;
            }

            if (angle > this._arcShapeDefinition.Angle)
            {
                return false;
            }
            return true;
        }

    }
}
