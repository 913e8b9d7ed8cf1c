/*
 * Answers containment for extruded text through its bounds. Each call builds bounds with 10
 * divisions and rotate false, grows them by offset, and tests the point in the coordinates it
 * arrives in.
 */
using System;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class ExtrudedTextCollider : Collider
    {
        private readonly ExtrudedTextShapeDefinition _extrudedTextShapeDefinition;

        public ExtrudedTextCollider(ExtrudedTextShapeDefinition extrudedTextShapeDefinition)
        {
            this._extrudedTextShapeDefinition = extrudedTextShapeDefinition;
        }


        public override bool Contains( Vector3D point, double offset)
        {
            // Nothing is cached: GetBounds runs again for every Contains call.
            var bounds = this._extrudedTextShapeDefinition.GetBounds(divisions:10, rotate:false);
            bounds.Expand(offset);
            return bounds.Contains(point);
        }
    }
}
