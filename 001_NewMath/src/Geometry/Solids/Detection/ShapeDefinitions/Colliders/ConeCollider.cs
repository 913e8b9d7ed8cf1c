/*
 * Tests a point against a cone-like solid along local X. It first moves the point into the shape's
 * frame with an inverse matrix built once in the constructor.
 */
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class ConeCollider : Collider
    {
        private readonly ConeShapeDefinition _coneShapeDefinition;
        private Matrix4D _inverse;

        public ConeCollider(ConeShapeDefinition coneShapeDefinition)
        {
            this._coneShapeDefinition = coneShapeDefinition;
            this._inverse = new Matrix4D(this._coneShapeDefinition.Rotation, this._coneShapeDefinition.Translation)
                .Inverse;
        }

        public override bool Contains( Vector3D point, double offset)
        {
            var newPoint = this._inverse.Transform(point);
            if (newPoint.X < -offset || newPoint.X > this._coneShapeDefinition.Length+offset)
            {
                return false;
            }

            var vector = new Vector3D(0, newPoint.Y, newPoint.Z);

            var magnitude = vector.Magnitude-offset;

            // The allowed radius grows linearly from Diameter1/2 at X = 0 to Diameter2/2 at X =
            // Length; with Diameter1 2, Diameter2 4 and Length 10, X = 5 allows 1.5. Within the
            // offset margin past either end, the line is extended, not clamped.
            return magnitude <= (this._coneShapeDefinition.Diameter1/2 + (( this._coneShapeDefinition.Diameter2/2 - this._coneShapeDefinition.Diameter1/2) * (newPoint.X/this._coneShapeDefinition.Length)));
        }
    }
}
