/*
 * Stateless collider. Its Contains throws NotImplementedException for every point and offset, so
 * no query against it yields a containment answer.
 */
using System;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class SmartControlPointCollider : Collider
    {
        #region Constructors

        public SmartControlPointCollider()
        {
        }

        #endregion

        public override bool Contains( Vector3D point, double offset)
        {

            throw new NotImplementedException();
        }
    }
}
