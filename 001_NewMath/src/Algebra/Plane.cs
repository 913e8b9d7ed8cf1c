/*
 * Models a plane as a point on it plus a normal, and offers a side test, projection of a point
 * onto the plane and segment intersection. A static check tests whether points share one plane,
 * returning the derived normal through a ref argument.
 */
using System.Collections.Generic;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Triangles;

namespace NewMath.Algebra {
    public class Plane {
        public Vector3D Origin;
        public Vector3D Normal;

        public Plane(Vector3D origin, Vector3D normal) {
            Origin = origin;
            Normal = normal;
        }
        
        /// <summary>
        /// Checks if input Vector3D either at this plane or in the negative direction of the normal
        /// </summary>
        /// <param name="v">Input Vector3D</param>
        public bool IsInner(Vector3D v) {
            // Only the sign matters, so Normal need not be unit length; points on the plane count
            // as inner.
            return Vector3D.Dot(v - Origin, Normal) <= 0d;
        }

        public Vector3D ClosestPointOnPlane(Vector3D point) {
            Vector3D normalV3D = Normal.Normalized;
            double distanceToOrigin = -Vector3D.Dot(normalV3D, Origin);
            // For Origin (0,0,1), Normal (0,0,5) and point (2,3,4), the signed distance is 3 and
            // the result is (2,3,1).
            double distanceForVector = Vector3D.Dot(normalV3D, point) + distanceToOrigin;
            return point - normalV3D * distanceForVector;
        }
        
        /// <summary>
        /// Checks if there are all points are on the same plane 
        /// </summary>
        /// <param name="points">Points for verification</param>
        /// <param name="deviation">Max deviation</param>
        /// <param name="normal">Identified normal vector</param>
        public static bool AreOnPlane(IList<Vector3D> points, double deviation, ref Vector3D normal) {
            // With no points, the caller's normal alone decides the result.
            if (points.Count <= 0) {
                return normal.Magnitude > 0;
            }

            // Only the first point over 0.001 from p1 becomes p2, and the first later
            // non-collinear point becomes p3; the breaks end the search after them.
            Vector3D p1 = points[0];
            for (int i = 1; i < points.Count; i++) {
                Vector3D p2 = points[i];
                if (p2.DistanceTo(p1) > 0.001) {
                    Vector3D d_p1 = new Vector3D(p1.X - p2.X, p1.Y - p2.Y, p1.Z - p2.Z).Normalized;
                    // When no third point exists, normal keeps the caller's value, which alone
                    // decides the result.
                    if (points.Count <= (i + 1)) {
                        break;
                    }
                    for (int j = (i + 1); j < points.Count; j++) {
                        Vector3D p3 = points[j];
                        Vector3D d2 = new Vector3D(p1.X - p3.X, p1.Y - p3.Y, p1.Z - p3.Z).Normalized;
                        Triangle3D t = new Triangle3D(new Vertex(p1), new Vertex(p2), new Vertex(p3));
                        if (!t.Collinear()) {
                            normal = d_p1 * d2;

                            if (points.Count <= (j + 1)) {
                                break;
                            }
                            for (int k = (j + 1); k < points.Count; k++) {
                                Vector3D p4 = points[k];
                                // Later points collinear with p1 and p2 are not checked.
                                Triangle3D tt = new Triangle3D(new Vertex(p1), new Vertex(p2), new Vertex(p4));
                                if (!tt.Collinear()) {
                                    Vector3D d3 = new Vector3D(p1.X - p4.X, p1.Y - p4.Y, p1.Z - p4.Z).Normalized;
                                    Vector3D normalTemp = d_p1 * d3;
                                    // A NaN magnitude also fails, because the comparison is
                                    // negated.
                                    if (!((normal * normalTemp).Magnitude < deviation)) {
                                        return false;
                                    }
                                }
                            }
                            break;
                        }
                    }
                    break;
                }
            }

            return normal.Magnitude > 0;
        }

        public bool Intersect(Line3D line, out Vector3D intersectedVertex) {
            intersectedVertex = Vector3D.Zero;
            Vector3D direction = line.EndVertex - line.StartVertex;
            double normalInLine = Vector3D.Dot(Normal, direction);
            // double.Epsilon is the smallest positive double, so only an exactly zero dot is
            // rejected.
            if (System.Math.Abs(normalInLine) < double.Epsilon) {
                return false;
            }

            double normalInVectorOrigin = -Vector3D.Dot(Normal, line.StartVertex - Origin);
            double d = normalInVectorOrigin / normalInLine;
            // d is 0 at StartVertex and 1 at EndVertex: Normal (0,0,1) at the origin and a segment
            // from (0,0,-1) to (0,0,3) give d = 0.25 and the point (0,0,0).
            if (d < 0 || d > 1) {
                return false;
            }

            intersectedVertex = line.StartVertex + d * direction;
            return true;
        }
    }
}
