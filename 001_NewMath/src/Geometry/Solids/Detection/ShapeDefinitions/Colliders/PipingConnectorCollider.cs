/*
 * Built without a shape definition. Contains throws NotImplementedException for any point and
 * offset, so a caller gets an exception instead of a containment result.
 */
using System;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class PipingConnectorCollider : Collider
    {

        #region Constructors

        public PipingConnectorCollider()
        {
            
        }

        #endregion
        
        public override bool Contains( Vector3D point, double offset)
        {
            throw new NotImplementedException();
        }
    }
}
