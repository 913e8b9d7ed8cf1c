/*
 * Takes no shape definition, and Contains throws NotImplementedException on every call, regardless
 * of the point or offset passed in.
 */
using System;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class CircleCollider : Collider
    {
        #region Constructors

        public CircleCollider()
        {
        }

        #endregion

        public override bool Contains( Vector3D point, double offset)
        {
            throw new NotImplementedException();
        }
    }
}
