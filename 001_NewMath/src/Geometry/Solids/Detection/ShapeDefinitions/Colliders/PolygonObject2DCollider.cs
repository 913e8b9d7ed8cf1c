/*
 * Stores a polygon object 2D shape definition and, once at construction, the inverse of the matrix
 * built from its Rotation and Translation.
 */
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.TwoD;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class PolygonObject2DCollider : Collider
    {
        private readonly PolygonObject2DShapeDefinition _shape;
        private Matrix4D _inverse;

        public PolygonObject2DCollider(PolygonObject2DShapeDefinition shape)
        {
            this._shape = shape;
            this._inverse = new Matrix4D(this._shape.Rotation, this._shape.Translation)
                .Inverse;
        }

        public override bool Contains( Vector3D point, double offset)
        {
            // Returns true for every point and offset, without any transform, so each query is a
            // hit.
            return true;
        }
    }
}
