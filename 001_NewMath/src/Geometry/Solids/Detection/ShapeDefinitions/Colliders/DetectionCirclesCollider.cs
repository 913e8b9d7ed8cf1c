/*
 * Built with no shape data, it answers no query: Contains throws NotImplementedException whatever
 * point and offset it is given.
 */
using System;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class DetectionCirclesCollider : Collider
    {
        #region Constructors

        public DetectionCirclesCollider()
        {
        }

        #endregion

        public override bool Contains( Vector3D point, double offset)
        {
            throw new NotImplementedException();
        }
    }
}
