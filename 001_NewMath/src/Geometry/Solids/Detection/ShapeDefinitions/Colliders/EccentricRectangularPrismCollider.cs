/*
 * Decides containment for an eccentric rectangular prism from the shape's bounds. Each call
 * requests bounds with 10 divisions and rotate set to false, grows them by offset, then tests the
 * point as passed, with no local-frame transform.
 */
using System;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class EccentricRectangularPrismCollider : Collider
    {
        private readonly EccentricRectangularPrismShapeDefinition _eccentricRectangularPrismShapeDefinition;

        public EccentricRectangularPrismCollider(EccentricRectangularPrismShapeDefinition eccentricRectangularPrismShapeDefinition)
        {
            this._eccentricRectangularPrismShapeDefinition = eccentricRectangularPrismShapeDefinition;
        }


        public override bool Contains( Vector3D point, double offset)
        {
            // GetBounds runs on every call, and nothing is cached in the constructor.
            var bounds = this._eccentricRectangularPrismShapeDefinition.GetBounds(divisions:10, rotate:false);
            bounds.Expand(offset);
            return bounds.Contains(point);
        }
    }
}
