/*
 * Tests whether a point lies in a cylinder running from local X = 0 to Length. It uses the inverse
 * of the shape's Rotation/Translation matrix, built once in the constructor.
 */
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class CylinderCollider : Collider
    {
        private readonly CylinderShapeDefinition _cylinderShapeDefinition;
        private Matrix4D _inverse;

        public CylinderCollider(CylinderShapeDefinition cylinderShapeDefinition)
        {
            this._cylinderShapeDefinition = cylinderShapeDefinition;
            this._inverse = new Matrix4D(this._cylinderShapeDefinition.Rotation, this._cylinderShapeDefinition.Translation)
                .Inverse;
        }

        public override bool Contains( Vector3D point, double offset)
        {
            var newPoint = this._inverse.Transform(point);
            if (newPoint.X < -offset || newPoint.X > this._cylinderShapeDefinition.Length+offset)
            {
                return false;
            }

            var vector = new Vector3D(0, newPoint.Y, newPoint.Z);

            // Subtracting offset from the distance to the X axis widens the radius. With Diameter
            // 2 and offset 0.5, points up to 1.5 from the axis pass.
            var magnitude = vector.Magnitude-offset;

            return magnitude <= this._cylinderShapeDefinition.Diameter / 2;
        }
    }
}
