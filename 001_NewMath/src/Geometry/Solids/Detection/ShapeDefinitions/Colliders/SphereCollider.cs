/*
 * Tests a point against a sphere centred on the local origin of the shape's Rotation/Translation
 * frame, using an inverse built once in the constructor.
 */
using NewMath.Algebra;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Base;
using NewMath.Geometry.Solids.Extensions;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public class SphereCollider : Collider
    {
        private readonly SphereShapeDefinition _sphereShapeDefinition;
        private Matrix4D _inverse;

        public SphereCollider(SphereShapeDefinition sphereShapeDefinition)
        {
            this._sphereShapeDefinition = sphereShapeDefinition;
            this._inverse = new Matrix4D(this._sphereShapeDefinition.Rotation, this._sphereShapeDefinition.Translation)
                .Inverse;
        }

        public override bool Contains( Vector3D point, double offset)
        {
            // Distance minus offset must not exceed Diameter/2. With Diameter 2 and offset 0.25,
            // points up to 1.25 from the centre pass.
            return (this._inverse.Transform(point).Magnitude-offset) <= this._sphereShapeDefinition.Diameter / 2;
        }
    }
}
