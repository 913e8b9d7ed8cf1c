/*
 * Collider with no stored shape. Construction does nothing, and any call to Contains throws
 * NotImplementedException instead of returning a result, whatever the point or offset.
 */
using System;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class CableConnectorCollider : Collider
    {

        #region Constructors

        public CableConnectorCollider()
        {
            
        }

        #endregion

        
        public override bool Contains( Vector3D point, double offset)
        {
            throw new NotImplementedException();
        }
    }
}
