/*
 * A circle in 3D given by its center (Translation), its radius and a rotation that turns the local
 * X axis into the circle's normal. Circles are built from a rotation, from a normal vector, or
 * fitted to a point set by FromPoints, which returns null when the points do not form one circle.
 * Two circles are compared by a clamped similarity score, or by how far one center lies off the
 * other's axis.
 */
using System.Collections.Generic;

namespace NewMath.Algebra
{
    public class Circle3D
    {
        public readonly Vector3D Translation;

        /// <summary>
        ///  3D-Rotation of the circle, this also implies the direction of Normal.
        /// </summary>
        public readonly Vector3D Rotation;
        public readonly double Radius;

        public Vector3D Normal
        {
            get
            {
                var localNormal = new Vector3D(1, 0, 0);
                // The translation passed is zero, so only the rotation acts and the normal is
                // local X turned by Rotation.
                var mtx = new Matrix4D(Rotation, new Vector3D());
                return mtx.Transform(localNormal);
            }
        }

        /// <summary>
        /// Calculates the distance between two circles.
        /// </summary>
        /// <param name="c"></param>
        /// <returns>The distance of this circle's <see cref="Translation"/> to the plane of <paramref name="c"/>.</returns>
        public double GetPerpendicularDistance(Circle3D c)
        {
            var normal = c.Normal;
            var translation = c.Translation;

            var t = Translation;

            // i is the projection of the center offset onto c's normal over its squared length, so
            // nearestPoint lies on c's axis; with c at the origin, normal (1,0,0) and this center
            // at (3,4,0), i is 3, nearestPoint is (3,0,0) and the result is 4.
            var t1 = normal.X * (t.X - translation.X) + normal.Y * (t.Y - translation.Y) + normal.Z * (t.Z - translation.Z);
            var t2 = System.Math.Pow(normal.X, 2) + System.Math.Pow(normal.Y, 2) + System.Math.Pow(normal.Z, 2);
            var i = t1 / t2;

            var v = new Vector3D(normal.X * i, normal.Y * i, normal.Z * i);
            var nearestPoint = translation + v;

            return t.DistanceTo(nearestPoint);
        }

        public double[] CenterToDouble()
        {
            return new[] { Translation.X, Translation.Y, Translation.Z };
        }

        public Circle3D(double radius, Vector3D rotation, Vector3D translation)
        {
            Radius = radius;
            Rotation = rotation;
            Translation = translation;
        }

        public Circle3D(Vector3D translation, Vector3D normal, double radius)
        {
            Radius = radius;
            var angle = 0.0;
            // Yaw is the normal's XY direction, left at 0 when the normal is along Z; pitch is
            // minus the arcsine of the normalized Z, rounded to 4 decimals, and roll is 0, so
            // normal (0,0,1) gives rotation (0, -1.5708, 0).
            if (!normal.Y.Equals(0) || !normal.X.Equals(0))
                angle = System.Math.Atan2(normal.Y, normal.X);

            Rotation = new Vector3D(0, System.Math.Round(-System.Math.Asin(normal.Normalized.Z), 4), angle);

            Translation = translation;
        }

        public double Equals(Circle3D otherCircle3D, double distanceFactor, double angularDistanceFactor, double radiusRatioFactor)
        {
            var distance = otherCircle3D.Translation.DistanceTo(Translation);
            var angularDistance = otherCircle3D.Normal.AngleTo(Normal);
            // Opposite normals describe the same plane, so angles above 90 degrees are folded back
            // and 170 degrees counts as 10.
            if (angularDistance > Helper.ToRad(90))
            {
                angularDistance = (Helper.ToRad(180) - angularDistance);
            }

            var radiusRatio = System.Math.Abs(1.0 - Radius / otherCircle3D.Radius);

            // Each term is a weighted penalty; distance 0.5 with factor 0.2, equal normals, and
            // radii 10 against 8 with factor 0.4 give 1 - (0.1 + 0 + 0.1) = 0.8, and any penalty
            // total above 1 gives 0.
            var ret = 1.0 - (distance * distanceFactor + angularDistance * angularDistanceFactor + radiusRatio * radiusRatioFactor);
            return ret < 0 ? 0 : ret;
        }

        /// <summary>
        ///  Calculates a circle3D by a set of 3d-points.
        /// </summary>
        public static Circle3D FromPoints(IList<Vector3D> points, double deviation, bool checkOnPlane = true)
        {
            var normal = default(Vector3D);
            // Points off a common plane by more than .01 end the fit with null unless checkOnPlane
            // is false.
            if (checkOnPlane && !Plane.AreOnPlane(points, .01, ref normal))
                return null;

            var translation = Helper.GetCoG(points);
            var radianMarks = new List<double>();
            var setZeroPoint = true;

            var zeroPoint = new Vector3D();
            var crossPoints = new List<Vector3D>();
            //remove duplicates
            foreach (var a in points)
            {
                // A point within deviation of the center, or of a point already kept, is dropped,
                // so crossPoints keeps one point per cluster in input order.
                var found = System.Math.Abs(translation.DistanceTo(a)) < deviation;

                if (!found)
                {
                    foreach (var cPoint in crossPoints)
                    {
                        if (System.Math.Abs(cPoint.DistanceTo(a)) < deviation)
                        {
                            found = true;
                            break;
                        }
                    }
                }

                if (!found)
                {
                    crossPoints.Add(a);
                }
            }

            Vector3D zeroNormal = default(Vector3D);
            var setZeroNormal = false;

            // The first kept point sets zeroPoint and the next one not in line with it through the
            // center sets zeroNormal. setZeroNormal is tested first so the first point is not
            // paired with itself.
            var step = crossPoints.Count / Helper.ToRad(360);
            foreach (var v in crossPoints)
            {
                if (setZeroNormal)
                {
                    var dif = v - translation;
                    zeroNormal = zeroPoint * dif;
                    setZeroNormal = System.Math.Sin(zeroPoint.AngleTo(dif)) < 0.01;
                }
                if (setZeroPoint)
                {
                    zeroPoint = v - translation;

                    setZeroPoint = false;
                    setZeroNormal = true;
                }

                var dif2 = v - translation;
                var m = zeroPoint.AngleTo(dif2);

                var v2 = zeroPoint * dif2;

                var rad = zeroNormal.AngleTo(v2) < 1 ? System.Math.Round(m * step) : System.Math.Round(((Helper.ToRad(360) - m) * step));

                if (!radianMarks.Contains(rad))
                {
                    radianMarks.Add(rad);
                }
            }

            var min = double.MaxValue;
            var max = double.MinValue;
            // The radius spread uses every input point, not only the kept ones, and skips those
            // within deviation of the center; if none remain, min and max stay at double.MaxValue
            // and double.MinValue and the radius becomes their mean, 0.
            foreach (var p in points)
            {
                var d = p.DistanceTo(translation);

                if (d > deviation)
                {
                    min = System.Math.Min(min, d);
                    max = System.Math.Max(max, d);
                }
            }

            // In Bohrungen werden z.B. auch Punkte früh erfasst, welche nur die Bohrungslänge innerhalb eines Flansches darstellen, das führt zu Umkreisen, welche nicht am Rand liegen
            if (min < max - deviation) 
            {
                // With deviation 0.05, distances from 4.98 to 5.01 pass and give radius 4.995,
                // while 4.90 to 5.01 return null.
                return null;
            }

            // The rotation is built from zeroNormal as the normal-taking constructor builds it,
            // except that yaw comes from Helper.SafeAtan2.
            var normalized = zeroNormal.Normalized;
            var rot = new Vector3D(0, System.Math.Round(-System.Math.Asin(normalized.Normalized.Z), 4), Helper.SafeAtan2(normalized.Y, normalized.X));

            return new Circle3D((min + max) / 2, rot, translation);
        }
    }
}
