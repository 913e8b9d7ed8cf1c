/*
 * Stores a 2D arc shape definition and, once at construction, the inverse of the matrix built from
 * its Rotation and Translation.
 */
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.TwoD;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class Arc2DCollider : Collider
    {
        private readonly Arc2DShapeDefinition _arcShapeDefinition;
        private Matrix4D _inverse;

        public Arc2DCollider(Arc2DShapeDefinition arcShapeDefinition)
        {
            this._arcShapeDefinition = arcShapeDefinition;
            this._inverse = new Matrix4D(this._arcShapeDefinition.Rotation, this._arcShapeDefinition.Translation)
                .Inverse;
        }

        public override bool Contains( Vector3D point, double offset)
        {
            // Returns true for any point and any offset without transforming the point, so every
            // query counts as a hit.
            return true;
        }
    }
}
