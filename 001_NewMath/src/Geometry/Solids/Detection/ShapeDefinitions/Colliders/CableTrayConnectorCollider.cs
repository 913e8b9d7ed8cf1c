/*
 * Holds no shape data. Calling Contains with any point and offset throws NotImplementedException,
 * so callers receive an exception rather than true or false.
 */
using System;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class CableTrayConnectorCollider : Collider
    {

        #region Constructors

        public CableTrayConnectorCollider()
        {
            
        }

        #endregion


        public override bool Contains( Vector3D point, double offset)
        {
            throw new NotImplementedException();
        }
    }
}
