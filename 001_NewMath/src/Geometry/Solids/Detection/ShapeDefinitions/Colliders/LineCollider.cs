/*
 * Empty collider: the constructor does nothing, and Contains throws NotImplementedException on
 * each call, whatever the point and offset.
 */
using System;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class LineCollider : Collider
    {

        #region Constructors

        public LineCollider()
        {
            
        }

        #endregion

        public override bool Contains( Vector3D point, double offset)
        {
            throw new NotImplementedException();
        }
    }
}
