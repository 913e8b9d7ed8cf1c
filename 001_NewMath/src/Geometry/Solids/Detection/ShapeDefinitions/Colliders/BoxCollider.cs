/*
 * Tests whether a point lies in a box shape. It moves the point into the box's local frame with an
 * inverse matrix built once in the constructor, then checks each axis range widened by offset on
 * both sides.
 */
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class BoxCollider : Collider
    {
        private readonly BoxShapeDefinition _boxShapeDefinition;
        private Matrix4D _inverse;

        public BoxCollider(BoxShapeDefinition boxShapeDefinition)
        {
            this._boxShapeDefinition = boxShapeDefinition;
            this._inverse = new Matrix4D(this._boxShapeDefinition.Rotation, this._boxShapeDefinition.Translation)
                .Inverse;
        }

        public override bool Contains( Vector3D point, double offset)
        {
            var newPoint = this._inverse.Transform(point);
            if (newPoint.X < -offset || newPoint.X > this._boxShapeDefinition.Length1+offset)
            {
                return false;
            }

            // Y is bounded by Length3 and Z by Length2, not the other way round. With Length3 6
            // and Length2 2, Y spans -3..3 and Z spans -1..1 at zero offset.
            if (newPoint.Y < -this._boxShapeDefinition.Length3 / 2-offset || newPoint.Y > this._boxShapeDefinition.Length3 / 2+offset)
            {
                return false;
            }

            if (newPoint.Z < -this._boxShapeDefinition.Length2 / 2-offset || newPoint.Z > this._boxShapeDefinition.Length2 / 2+offset)
            {
                return false;
            }

            return true;
        }
    }
}
