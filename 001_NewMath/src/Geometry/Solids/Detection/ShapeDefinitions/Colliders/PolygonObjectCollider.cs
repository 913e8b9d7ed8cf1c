/*
 * Answers containment for a polygon object through its bounds. Each call fetches bounds with 10
 * divisions and rotate false, expands them by offset, and tests the point in its incoming
 * coordinates.
 */
using System;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class PolygonObjectCollider : Collider
    {
        private readonly PolygonObjectShapeDefinition _polygonObjectShapeDefinition;

        public PolygonObjectCollider(PolygonObjectShapeDefinition polygonObjectShapeDefinition)
        {
            this._polygonObjectShapeDefinition = polygonObjectShapeDefinition;
        }


        public override bool Contains(Vector3D point, double offset)
        {
            // The constructor stores only the definition, so bounds are rebuilt for every query.
            var bounds = this._polygonObjectShapeDefinition.GetBounds(divisions: 10, rotate: false);
            bounds.Expand(offset);
            return bounds.Contains(point);
        }
    }
}
