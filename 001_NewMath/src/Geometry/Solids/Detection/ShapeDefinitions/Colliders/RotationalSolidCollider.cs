/*
 * Checks a point against a rotational solid's bounds. On each call the bounds are fetched with 10
 * divisions and rotate off, expanded by offset, and tested against the point with no local-frame
 * transform.
 */
using System;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class RotationalSolidCollider : Collider
    {
        private readonly RotationalSolidShapeDefinition _rotationalSolidShapeDefinition;

        public RotationalSolidCollider(RotationalSolidShapeDefinition rotationalSolidShapeDefinition)
        {
            this._rotationalSolidShapeDefinition = rotationalSolidShapeDefinition;
        }


        public override bool Contains( Vector3D point, double offset)
        {
            // GetBounds runs again on every call; nothing from an earlier call is reused.
            var bounds = this._rotationalSolidShapeDefinition.GetBounds(divisions:10, rotate:false);
            bounds.Expand(offset);
            return bounds.Contains(point);
        }
    }
}
