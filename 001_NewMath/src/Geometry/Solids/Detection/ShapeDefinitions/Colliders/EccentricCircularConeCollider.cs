/*
 * Decides containment for an eccentric circular cone from the shape's bounds. Each call asks for
 * bounds with 10 divisions and rotate off, grows them by offset, and tests the point as passed,
 * with no inverse transform.
 */
using System;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class EccentricCircularConeCollider : Collider
    {
        private readonly EccentricCircularConeShapeDefinition _eccentricCircularConeShapeDefinition;

        public EccentricCircularConeCollider(EccentricCircularConeShapeDefinition eccentricCircularConeShapeDefinition)
        {
            this._eccentricCircularConeShapeDefinition = eccentricCircularConeShapeDefinition;
        }


        public override bool Contains( Vector3D point, double offset)
        {
            // Bounds are rebuilt on every call rather than kept from the constructor.
            var bounds = this._eccentricCircularConeShapeDefinition.GetBounds(divisions:10, rotate:false);
            bounds.Expand(offset);
            return bounds.Contains(point);
        }
    }
}
