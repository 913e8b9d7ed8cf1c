/*
 * Tests a point against a triangular solid's bounds. Every call obtains bounds with 10 divisions
 * and rotate off, expands them by offset, and checks the point in the coordinates it comes in.
 */
using System;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class TriangularSolidCollider : Collider
    {
        private readonly TriangularSolidShapeDefinition _triangularSolidShapeDefinition;

        public TriangularSolidCollider(TriangularSolidShapeDefinition triangularSolidShapeDefinition)
        {
            this._triangularSolidShapeDefinition = triangularSolidShapeDefinition;
        }

        public override bool Contains( Vector3D point, double offset)
        {
            // There is no cache, so each Contains call runs GetBounds again.
            var bounds = this._triangularSolidShapeDefinition.GetBounds(divisions:10, rotate:false);
            bounds.Expand(offset);
            return bounds.Contains(point);
        }
    }
}
