/*
 * Stateless collider. Contains throws NotImplementedException on every call, so querying a point
 * against it always ends in that exception.
 */
using System;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class DatumPointCollider : Collider
    {
        #region Constructors

        public DatumPointCollider()
        {
        }

        #endregion
        public override bool Contains( Vector3D point, double offset)
        {
            throw new NotImplementedException();
        }
    }
}
