/*
 * Answers containment for an extruded solid using its bounds. Each call fetches bounds with 10
 * divisions and rotate off, widens them by offset, and tests the point without any inverse
 * transform.
 */
using System;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class ExtrudedSolidCollider : Collider
    {
        private readonly ExtrudedSolidShapeDefinition _extrudedSolidShapeDefinition;

        public ExtrudedSolidCollider(ExtrudedSolidShapeDefinition extrudedSolidShapeDefinition)
        {
            this._extrudedSolidShapeDefinition = extrudedSolidShapeDefinition;
        }


        public override bool Contains( Vector3D point, double offset)
        {
            var bounds = this._extrudedSolidShapeDefinition.GetBounds(divisions:10, rotate:false);
            // A positive offset grows the bounds, so points just outside them also pass.
            bounds.Expand(offset);
            return bounds.Contains(point);
        }
    }
}
