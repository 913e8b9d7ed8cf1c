/*
 * Decides containment for a vessel end from its bounds. Each call fetches bounds with 10 divisions
 * and rotate off, expands them by offset, and tests the point as given.
 */
using System;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class VesselEndCollider : Collider
    {
        private readonly VesselEndShapeDefinition _vesselEndShapeDefinition;

        public VesselEndCollider(VesselEndShapeDefinition vesselEndShapeDefinition)
        {
            this._vesselEndShapeDefinition = vesselEndShapeDefinition;
        }


        public override bool Contains( Vector3D point, double offset)
        {
            // These bounds are rebuilt on each Contains call.
            var bounds = this._vesselEndShapeDefinition.GetBounds(divisions:10, rotate:false);
            bounds.Expand(offset);
            return bounds.Contains(point);
        }
    }
}
