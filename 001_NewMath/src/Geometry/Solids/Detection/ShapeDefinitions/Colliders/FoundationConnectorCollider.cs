/*
 * Keeps no shape definition. Each call to Contains throws NotImplementedException without reading
 * its arguments, so there is no inside or outside result.
 */
using System;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class FoundationConnectorCollider : Collider
    {

        #region Constructors

        public FoundationConnectorCollider()
        {
            
        }

        #endregion

        
        public override bool Contains( Vector3D point, double offset)
        {
            throw new NotImplementedException();
        }
    }
}
