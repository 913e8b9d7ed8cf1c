/*
 * Collider without state. Its Contains raises NotImplementedException for every input, so a
 * containment query against it ends in an exception.
 */
using System;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class ColorCollider : Collider
    {

        #region Constructors

        public ColorCollider()
        {
            
        }

        #endregion

        
        public override bool Contains( Vector3D point, double offset)
        {
            throw new NotImplementedException();
        }
    }
}
