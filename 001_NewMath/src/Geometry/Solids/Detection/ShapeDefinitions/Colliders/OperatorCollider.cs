/*
 * Collider with no fields. Each Contains call throws NotImplementedException regardless of input
 * and returns neither true nor false.
 */
using System;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class OperatorCollider : Collider
    {
        #region Constructors

        public OperatorCollider()
        {
        }

        #endregion

        public override bool Contains( Vector3D point, double offset)
        {
            throw new NotImplementedException();
        }
    }
}
