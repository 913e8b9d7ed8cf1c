/*
 * Tests a point against an octagonal solid's bounds. Each call gets bounds with 10 divisions and
 * rotate false, expands them by offset, and checks the point with no inverse transform applied.
 */
using System;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class OctagonalSolidCollider : Collider
    {
        private readonly OctagonalSolidShapeDefinition _octagonalSolidShapeDefinition;

        public OctagonalSolidCollider(OctagonalSolidShapeDefinition octagonalSolidShapeDefinition)
        {
            this._octagonalSolidShapeDefinition = octagonalSolidShapeDefinition;
        }


        public override bool Contains( Vector3D point, double offset)
        {
            // Bounds come from a new GetBounds call each time rather than from the constructor.
            var bounds = this._octagonalSolidShapeDefinition.GetBounds(divisions:10, rotate:false);
            bounds.Expand(offset);
            return bounds.Contains(point);
        }
    }
}
