/*
 * Abstract base for the colliders. Each subclass implements Contains, which reports whether a
 * point lies inside its shape grown by offset.
 */
using NewMath.Algebra;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders
{
    public abstract class Collider
    {
        protected Collider()
        {
        }

        public abstract bool Contains(Vector3D point, double offset);
    }
}
