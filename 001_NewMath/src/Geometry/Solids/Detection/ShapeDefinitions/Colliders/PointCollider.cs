/*
 * Holds no shape. Contains throws NotImplementedException on every call and never inspects the
 * point or offset it receives.
 */
using System;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class PointCollider : Collider
    {
        #region Constructors

        public PointCollider()
        {
        }

        #endregion

        public override bool Contains( Vector3D point, double offset)
        {
            throw new NotImplementedException();
        }
    }
}
