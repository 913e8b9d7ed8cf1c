/*
 * Contains moves the point into local space with the inverse matrix built in the constructor, then
 * applies two checks in order. The X rescale is written into newPoint, so the second check sees
 * the rescaled value.
 */
using System;
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    /// <summary>
    /// Segment between the local X of Angle1 and of Angle2. X is rescaled so the test becomes a
    /// sphere check with radius Diameter/2.
    /// </summary>
    public class SphericalSegmentCollider : Collider
    {
        private readonly SphericalSegmentShapeDefinition _sphericalSegmentShapeDefinition;
        private Matrix4D _inverse;

        public SphericalSegmentCollider(SphericalSegmentShapeDefinition sphericalSegmentShapeDefinition)
        {
            this._sphericalSegmentShapeDefinition = sphericalSegmentShapeDefinition;
            this._inverse = new Matrix4D(this._sphericalSegmentShapeDefinition.Rotation, this._sphericalSegmentShapeDefinition.Translation)
                .Inverse;
        }

        public override bool Contains( Vector3D point, double offset)
        {
            var newPoint = this._inverse.Transform(point);
            // Angle1 and Angle2 go to Math.Sin, so they are radians. With Radius 2, Angle1 0 and
            // Angle2 π/2, the slab spans X 0..2 at zero offset.
            if (newPoint.X < this._sphericalSegmentShapeDefinition.Radius * Math.Sin(this._sphericalSegmentShapeDefinition.Angle1) - offset || newPoint.X > this._sphericalSegmentShapeDefinition.Radius * Math.Sin(this._sphericalSegmentShapeDefinition.Angle2) + offset)
            {
                return false;
            }

            // Continuing that example with Diameter 2, the factor is 2/4 = 0.5. Local (2, 0, 0)
            // becomes (1, 0, 0), with magnitude 1, and is inside.
            newPoint.X = (this._sphericalSegmentShapeDefinition.Diameter / (2 * this._sphericalSegmentShapeDefinition.Radius)) * newPoint.X;

            return (newPoint.Magnitude-offset) <= this._sphericalSegmentShapeDefinition.Diameter / 2;
        }
    }
}
