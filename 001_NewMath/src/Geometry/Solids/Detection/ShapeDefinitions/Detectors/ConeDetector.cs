/*
 * Recognises a cone in a mesh whose first vertex is the apex and whose other vertices form a
 * planar ring, then exports a ConeShapeDefinition. DetectCone rejects flat meshes and lets
 * IsOnCone find the apex, base center and diameter. It then derives a rotation from the axis
 * running from the base center to the apex, and accepts only diameters below 0.5. IsOnCone checks
 * the ring by splitting a full turn into as many sectors as there are distinct ring points and
 * requiring nearly every sector to be hit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Detectors
{
    internal class ConeDetector : Detector
    {
        private static bool IsOnCone(IList<Vector3D> points, double deviation, ref Vector3D topPoint,
            ref Vector3D centerPoint, ref double diameter)
        {
            // Fewer than 15 points, meaning an apex plus 14 base points, are never treated as a
            // cone.
            if (points.Count < 15) return false;
            var basePoints = new List<Vector3D>();
            // The apex is whichever vertex comes first, so the order GetVertices returns matters;
            // every other point goes into the base.
            topPoint = points[0];
            for (var i = 1; i < points.Count; i++) basePoints.Add(points[i]);

            Vector3D plane = default;
            if (!Plane.AreOnPlane(basePoints, 0.001, ref plane)) return false;
            centerPoint = Helper.GetCoG(basePoints);
            // An apex closer than 0.005 to the base centroid gives a cone of almost no height, so
            // it is rejected.
            if (centerPoint.DistanceTo(topPoint) < 5 * 0.001) return false;
            var sectors = new List<double>();
            var start = true;
            var v1 = new Vector3D();
            var ringPoints = new List<Vector3D>();
            // Keeps one point per cluster: a point within deviation of the centroid, or of a ring
            // point already kept, is dropped, so repeated vertices do not count as extra ring
            // points.
            foreach (var v in basePoints)
            {
                var contains = Math.Abs(centerPoint.DistanceTo(v)) < deviation;
                if (!contains)
                    if (ringPoints.Any(vn => Math.Abs(vn.DistanceTo(v)) < deviation))
                        contains = true;
                if (!contains) ringPoints.Add(v);
            }

            var referenceNormal = new Vector3D();
            var reset = false;
            // Scales angles so a full turn maps onto about ringPoints.Count sectors, e.g. 20 points
            // give about 3.18 sectors per radian.
            var sectorsPerRadian = ringPoints.Count / (2 * Math.PI);
            foreach (var v in ringPoints)
            {
                // From the second ring point on, referenceNormal is the product of the first and
                // second offsets, and it fixes which side counts as the first half-turn.
                if (reset)
                {
                    var tv = v - centerPoint;
                    referenceNormal = v1 * tv;
                    reset = false;
                }

                if (start)
                {
                    v1 = v - centerPoint;
                    // The diameter comes from the first ring point alone, as twice its distance
                    // from the centroid.
                    diameter = 2 * v1.Magnitude;
                    start = false;
                    reset = true;
                }

                var v2 = v - centerPoint;
                var angle = v1.AngleTo(v2);
                var normal = v1 * v2;
                // Angles past half a turn are mirrored to 2π minus the angle by comparing the
                // cross product with the reference normal, so sectors cover the whole circle.
                var sector = referenceNormal.AngleTo(normal) < 1 ? Math.Round(angle * sectorsPerRadian) : Math.Round((2 * Math.PI - angle) * sectorsPerRadian);
                if (!sectors.Contains(sector)) sectors.Add(sector);
            }

            // Each distinct point should land in its own sector; with 20 ring points at least 19
            // distinct sectors are needed, so at most one collision is tolerated.
            return sectors.Count > ringPoints.Count - 2;
        }

        public static bool DetectCone(PseudoMesh mesh, ref List<ShapeDefinition> export, bool makeGreen)
        {
            Vector3D apex = default, baseCenter = default, plane = default;
            var diameter = 0.0;
            IList<Vector3D> vertices = mesh.GetVertices();
            if (Plane.AreOnPlane(vertices, 0.005f, ref plane)) return false;
            if (!IsOnCone(vertices, 0.005f, ref apex, ref baseCenter, ref diameter)) return false;
            var axis = apex - baseCenter;
            // Y is -asin of the normalized axis Z, rounded to four places, and Z comes from
            // SafeAtan2; an axis pointing straight along +Z gives Y = -1.5708.
            var rotation = new Vector3D(0,
                Math.Round(-Math.Asin(axis.Normalized.Z), 4),
                Helper.SafeAtan2(axis.Y, axis.X));
            // Written as !(diameter < 0.5), so a NaN diameter also fails.
            if (!(diameter < 0.5)) return false;

            if (makeGreen) export.Add(new ColorShapeDefinition(1, Green));
            // Height is the distance from apex to base center, and the cone is placed at the base
            // center.
            export.Add(new ConeShapeDefinition(1, diameter, 0.001f, apex.DistanceTo(baseCenter), rotation, baseCenter));
            return true;
        }
    }
}
