/*
 * Checks a point against an eccentric transition element by way of its bounds. On every call the
 * bounds are fetched with 10 divisions and rotate false, expanded by offset, and asked whether
 * they contain the untransformed point.
 */
using System;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class EccentricTransitionElementCollider : Collider
    {
        private readonly EccentricTransitionElementShapeDefinition _eccentricTransitionElementShapeDefinition;

        public EccentricTransitionElementCollider(EccentricTransitionElementShapeDefinition eccentricTransitionElementShapeDefinition)
        {
            this._eccentricTransitionElementShapeDefinition = eccentricTransitionElementShapeDefinition;
        }

        public override bool Contains( Vector3D point, double offset)
        {
            // Each Contains pays for a fresh GetBounds, because the constructor only stores the
            // definition.
            var bounds = this._eccentricTransitionElementShapeDefinition.GetBounds(divisions:10, rotate:false);
            bounds.Expand(offset);
            return bounds.Contains(point);
        }
    }
}
