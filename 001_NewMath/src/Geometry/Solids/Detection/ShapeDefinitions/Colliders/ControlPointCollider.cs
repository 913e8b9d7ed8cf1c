/*
 * No shape is stored. Each Contains call throws NotImplementedException before looking at the
 * point or the offset, so no result comes back.
 */
using System;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class ControlPointCollider : Collider
    {
        #region Constructors

        public ControlPointCollider()
        {
        }

        #endregion

        public override bool Contains( Vector3D point, double offset)
        {
            throw new NotImplementedException();
        }
    }
}
