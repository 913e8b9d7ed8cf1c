/*
 * Decides containment for a transition element from its bounds. Each call builds bounds with 10
 * divisions and rotate false, grows them by offset, and tests the point as passed, without an
 * inverse transform.
 */
using System;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class TransitionElementCollider : Collider
    {
        private readonly TransitionElementShapeDefinition _transitionElementShapeDefinition;

        public TransitionElementCollider(TransitionElementShapeDefinition transitionElementShapeDefinition)
        {
            this._transitionElementShapeDefinition = transitionElementShapeDefinition;
        }

        public override bool Contains( Vector3D point, double offset)
        {
            // Bounds are recomputed on every call rather than stored when the collider is made.
            var bounds = this._transitionElementShapeDefinition.GetBounds(divisions:10, rotate:false);
            bounds.Expand(offset);
            return bounds.Contains(point);
        }
    }
}
