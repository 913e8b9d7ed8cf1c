/*
 * Turns three points into plane coefficients (a, b, c, d) with a normalized normal, choosing d =
 * -dot(v0, normal) so that v0 gives ax + by + cz + d = 0.
 */
using NewMath.Algebra;

namespace NewMath.Geometry.Mesh.Simplification
{
    public static class Plane
    {
        public static Vector4D FromTriangle(Vector3D v0, Vector3D v1, Vector3D v2)
        { 
            var normal = ((v1 - v0) * (v2 - v0)).Normalized;
            return new Vector4D(normal.X, normal.Y, normal.Z,-Vector3D.Dot(v0, normal));
        }
    }
}
