/*
 * The constructor keeps no shape, and Contains throws NotImplementedException whatever point and
 * offset are passed, so callers get an exception rather than a result.
 */
using System;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class SmartPipingConnectorCollider : Collider
    {

        #region Constructors

        public SmartPipingConnectorCollider()
        {
            
        }

        #endregion
        
        public override bool Contains( Vector3D point, double offset)
        {
            throw new NotImplementedException();
        }
    }
}
