/*
 * Parameterless collider with nothing to test against. Contains throws NotImplementedException for
 * every point and offset, so callers get an exception, never a boolean.
 */
using System;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class ElbowPipingConnectorCollider : Collider
    {

        #region Constructors

        public ElbowPipingConnectorCollider()
        {
            
        }

        #endregion

        
        public override bool Contains( Vector3D point, double offset)
        {
            throw new NotImplementedException();
        }
    }
}
