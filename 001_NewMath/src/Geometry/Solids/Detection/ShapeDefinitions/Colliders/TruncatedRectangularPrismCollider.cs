/*
 * Answers containment for a truncated rectangular prism through its bounds. Each call requests
 * bounds with 10 divisions and rotate set to false, widens them by offset, then tests the point
 * with no local-frame transform.
 */
using System;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class TruncatedRectangularPrismCollider : Collider
    {
        private readonly TruncatedRectangularPrismShapeDefinition _truncatedRectangularPrismShapeDefinition;

        public TruncatedRectangularPrismCollider(TruncatedRectangularPrismShapeDefinition truncatedRectangularPrismShapeDefinition)
        {
            this._truncatedRectangularPrismShapeDefinition = truncatedRectangularPrismShapeDefinition;
        }


        public override bool Contains( Vector3D point, double offset)
        {
            // The constructor only stores the definition, so this GetBounds call repeats for every
            // query.
            var bounds = this._truncatedRectangularPrismShapeDefinition.GetBounds(divisions:10, rotate:false);
            bounds.Expand(offset);
            return bounds.Contains(point);
        }
    }
}
