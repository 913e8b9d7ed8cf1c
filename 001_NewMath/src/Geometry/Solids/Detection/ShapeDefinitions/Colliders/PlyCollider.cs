/*
 * Decides containment for a ply shape from its bounds. Each call gets bounds with 10 divisions and
 * rotate off, grows them by offset, and tests the point as given.
 */
using System;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class PlyCollider : Collider
    {
        private readonly PlyShapeDefinition _plyShapeDefinition;

        public PlyCollider(PlyShapeDefinition plyShapeDefinition)
        {
            this._plyShapeDefinition = plyShapeDefinition;
        }


        public override bool Contains( Vector3D point, double offset)
        {
            // The bounds are fetched again on every call.
            var bounds = this._plyShapeDefinition.GetBounds(divisions:10, rotate:false);
            bounds.Expand(offset);
            return bounds.Contains(point);
        }
    }
}
