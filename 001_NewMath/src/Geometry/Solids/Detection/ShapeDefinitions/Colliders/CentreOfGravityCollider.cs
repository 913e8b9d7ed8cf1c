/*
 * Empty collider: the parameterless constructor stores nothing, and Contains throws
 * NotImplementedException on every call, so no containment answer is ever produced.
 */
using System;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class CentreOfGravityCollider : Collider
    {
        #region Constructors

        public CentreOfGravityCollider()
        {
        }

        #endregion

        public override bool Contains( Vector3D point, double offset)
        {
            throw new NotImplementedException();
        }
    }
}
