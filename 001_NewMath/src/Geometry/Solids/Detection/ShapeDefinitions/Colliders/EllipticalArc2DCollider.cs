/*
 * Stores an elliptical arc 2D shape definition and builds, once at construction, the inverse of
 * the matrix made from its Rotation and Translation.
 */
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.TwoD;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class EllipticalArc2DCollider : Collider
    {
        private readonly EllipticalArc2DShapeDefinition _shape;
        private Matrix4D _inverse;

        public EllipticalArc2DCollider(EllipticalArc2DShapeDefinition arcShapeDefinition)
        {
            this._shape = arcShapeDefinition;
            this._inverse = new Matrix4D(this._shape.Rotation, this._shape.Translation)
                .Inverse;
        }

        public override bool Contains( Vector3D point, double offset)
        {
            // Every point and offset gives true, and the point is not transformed, so each query
            // reports a hit.
            return true;
        }
    }
}
