/*
 * Tests a point against a hexagonal solid's bounds. On every call, bounds with 10 divisions and
 * rotate off are obtained, expanded by offset, and checked against the point as passed, with no
 * local-frame transform.
 */
using System;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class HexagonalSolidCollider : Collider
    {
        private readonly HexagonalSolidShapeDefinition _hexagonalSolidShapeDefinition;

        public HexagonalSolidCollider(HexagonalSolidShapeDefinition hexagonalSolidShapeDefinition)
        {
            this._hexagonalSolidShapeDefinition = hexagonalSolidShapeDefinition;
        }


        public override bool Contains( Vector3D point, double offset)
        {
            // These bounds are recomputed for each call; the constructor only keeps the
            // definition.
            var bounds = this._hexagonalSolidShapeDefinition.GetBounds(divisions:10, rotate:false);
            bounds.Expand(offset);
            return bounds.Contains(point);
        }
    }
}
