/*
 * Has no shape data. Contains ignores its point and offset and throws NotImplementedException
 * every time, so it gives no containment answer.
 */
using System;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class HvacConnectorCollider : Collider
    {

        #region Constructors

        public HvacConnectorCollider()
        {
            
        }

        #endregion

        
        public override bool Contains( Vector3D point, double offset)
        {
            throw new NotImplementedException();
        }
    }
}
