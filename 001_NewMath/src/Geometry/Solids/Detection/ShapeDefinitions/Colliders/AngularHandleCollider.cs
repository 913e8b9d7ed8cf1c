/*
 * Placeholder collider with no shape data. The constructor does nothing, and Contains throws
 * NotImplementedException for any point and offset, so no containment result is ever returned.
 */
using System;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class AngularHandleCollider : Collider
    {
        #region Constructors

        public AngularHandleCollider()
        {

        }

        #endregion


        public override bool Contains( Vector3D point, double offset)
        {
            throw new NotImplementedException();
        }
    }
}
