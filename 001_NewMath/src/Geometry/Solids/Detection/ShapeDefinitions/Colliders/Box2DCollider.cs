/*
 * Tests whether a point falls inside the rectangle of a 2D box shape. It works in the shape's
 * local frame, reached through the inverse of its Rotation/Translation matrix, which is computed
 * once when the collider is built.
 */
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.TwoD;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class Box2DCollider : Collider
    {
        private readonly Box2DShapeDefinition _box2DShapeDefinition;
        private Matrix4D _inverse;

        public Box2DCollider(Box2DShapeDefinition box2DShapeDefinition)
        {
            this._box2DShapeDefinition = box2DShapeDefinition;
            this._inverse = new Matrix4D(this._box2DShapeDefinition.Rotation, this._box2DShapeDefinition.Translation)
                .Inverse;
        }

        /// <summary>
        /// The rectangle spans 0..Length1 in X and -Length2/2..Length2/2 in Y, with offset added
        /// on every side. A negative offset shrinks it.
        /// </summary>
        public override bool Contains( Vector3D point, double offset)
        {
            // Only local X and Y are checked, so the point's local Z can be anything.
            var newPoint = this._inverse.Transform(point);
            // With Length1 2 and offset 0.1, X may run from -0.1 to 2.1.
            if (newPoint.X < -offset || newPoint.X > this._box2DShapeDefinition.Length1+offset)
            {
                return false;
            }

            // With Length2 1 and offset 0.1, Y must lie in -0.6..0.6.
            if (newPoint.Y < -this._box2DShapeDefinition.Length2 / 2 - offset || newPoint.Y > this._box2DShapeDefinition.Length2 / 2 + offset)
            {
                return false;
            }

            return true;
        }
    }
}
