/*
 * The constructor keeps no shape, and Contains throws NotImplementedException for any point and
 * offset. Callers get an exception in place of an inside or outside answer.
 */
using System;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class ConduitConnectorCollider : Collider
    {

        #region Constructors

        public ConduitConnectorCollider()
        {
            
        }

        #endregion

        
        public override bool Contains( Vector3D point, double offset)
        {
            throw new NotImplementedException();
        }
    }
}
