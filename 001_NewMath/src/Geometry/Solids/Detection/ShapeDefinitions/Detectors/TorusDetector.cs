using System;
using System.Collections.Generic;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions.Detectors
{
    /// <summary>
    /// Fits tori (pipe bends) in the convention of TorusShapeDefinition.PlaceTorus: the sweep
    /// starts at the local origin heading +X and bends toward +Y around (0, Radius, 0).
    /// </summary>
    internal class TorusDetector : Detector
    {
        public static bool DetectTorus(PseudoMesh mesh, ref List<ShapeDefinition> export, bool makeGreen)
        {
            return Export(FitTorus(mesh, false), export, makeGreen);
        }

        /// <summary>
        /// A torus whose tube section is an ellipse (PlaceTorus's aspect ratio). The only caller
        /// passes false for flag, which has no meaning here.
        /// </summary>
        public static bool DetectSpecialTorus(PseudoMesh mesh, ref List<ShapeDefinition> export, bool makeGreen, bool flag)
        {
            return Export(FitTorus(mesh, true), export, makeGreen);
        }

        /// <summary>
        /// A 90° bend ending in two sockets: the cap circles lie on two perpendicular legs, each
        /// holding a socket end (farthest from the corner) and a shoulder where the bend starts.
        /// Exports both sockets as cylinders (end and shoulder paired as cylinder caps), then the
        /// bend.
        /// </summary>
        public static bool DetectPvcTorus90FromCaps(PseudoMesh mesh, ref List<ShapeDefinition> export, bool makeGreen)
        {
            var circles = GetCaps(mesh);
            if (circles.Count < 4) return false;

            var leg1 = circles.Where(c => IsOnAxis(circles[0], c)).ToList();
            var others = circles.Except(leg1).ToList();
            if (leg1.Count < 2 || others.Count < 2) return false;
            var leg2 = others.Where(c => IsOnAxis(others[0], c)).ToList();
            if (leg2.Count < 2) return false;

            // The legs must meet in a corner.
            var n1 = circles[0].Normal.Normalized;
            var n2 = others[0].Normal.Normalized;
            var corner = circles[0].Translation + n1 * Vector3D.Dot(others[0].Translation - circles[0].Translation, n1);
            var corner2 = others[0].Translation + n2 * Vector3D.Dot(corner - others[0].Translation, n2);
            if (corner.DistanceTo(corner2) > 0.02) return false;

            var end1 = leg1.OrderByDescending(c => c.Translation.DistanceTo(corner)).First();
            var shoulder1 = leg1.OrderBy(c => c.Translation.DistanceTo(corner)).First();
            var end2 = leg2.OrderByDescending(c => c.Translation.DistanceTo(corner)).First();
            var shoulder2 = leg2.OrderBy(c => c.Translation.DistanceTo(corner)).First();
            var socket1 = CylinderDetector.CreateCylinderFromCaps(end1, shoulder1, true);
            var socket2 = CylinderDetector.CreateCylinderFromCaps(end2, shoulder2, true);
            if (socket1 == null || socket2 == null) return false;

            // The tube of the bend is measured on the vertices between the shoulders (the
            // circles there may belong to the sockets): the largest distance from the bend's
            // centre line of the vertices strictly inside the sweep.
            var bendCentre = shoulder1.Translation + shoulder2.Translation - corner;
            var u1 = shoulder1.Translation - bendCentre;
            var u2 = shoulder2.Translation - bendCentre;
            var normal = (u1 * u2).Normalized;
            var tube = 0.0;
            foreach (var v in mesh.GetVertices())
            {
                var w = v - bendCentre;
                var h = Vector3D.Dot(w, normal);
                var inPlane = w - normal * h;
                var limit = 0.01 * inPlane.Magnitude * u1.Magnitude;
                if (Vector3D.Dot(inPlane, u1) <= limit || Vector3D.Dot(inPlane, u2) <= limit) continue;
                tube = Math.Max(tube, Math.Sqrt(Math.Pow(inPlane.Magnitude - u1.Magnitude, 2) + h * h));
            }
            if (tube <= 0) return false;
            var torus = CreateTorus90(shoulder1.Translation, n1, shoulder2.Translation, n2, 2 * tube);
            if (torus == null) return false;

            if (makeGreen) export.Add(new ColorShapeDefinition(1, Green));
            export.Add(socket1);
            export.Add(socket2);
            export.Add(torus);
            return true;
        }

        /// <summary>
        /// Pairs the two largest cap circles as for a cylinder: radii within 0.02, normals at 90°
        /// within 0.03 rad; the bend starts at the larger one.
        /// </summary>
        public static bool DetectTorus90FromCaps(PseudoMesh mesh, ref List<ShapeDefinition> export, bool makeGreen)
        {
            var circles = GetCaps(mesh);
            if (circles.Count < 2) return false;
            if (Math.Abs(circles[0].Radius - circles[1].Radius) > 0.02) return false;

            return Export(CreateTorus90(circles[0].Translation, circles[0].Normal, circles[1].Translation, circles[1].Normal, 2 * circles[0].Radius), export, makeGreen);
        }

        private static bool Export(TorusShapeDefinition torus, List<ShapeDefinition> export, bool makeGreen)
        {
            if (torus == null) return false;

            if (makeGreen) export.Add(new ColorShapeDefinition(1, Green));
            export.Add(torus);
            return true;
        }

        private static List<Circle3D> GetCaps(PseudoMesh mesh)
        {
            // Largest circles first, as for cylinders.
            return CylinderDetector.GetCirclesFromMesh(mesh)
                .Where(c => c != null && c.Radius > 0)
                .OrderByDescending(d => d.Radius)
                .ToList();
        }

        /// <summary>
        /// True when circle lies on the axis of reference: parallel normals within 0.03 rad and
        /// its centre within 0.02 of the axis line.
        /// </summary>
        private static bool IsOnAxis(Circle3D reference, Circle3D circle)
        {
            var n = reference.Normal.Normalized;
            var d = n.AngleTo(circle.Normal);
            if (Math.Abs(d) > 0.03 && Math.Abs(Math.Abs(d) - Math.PI) > 0.03) return false;
            var offset = circle.Translation - reference.Translation;
            return (offset - n * Vector3D.Dot(offset, n)).Magnitude < 0.02;
        }

        /// <summary>
        /// A quarter bend from start to end whose cap normals are perpendicular within 0.03 rad;
        /// it reaches the end cap after Radius along the start normal and Radius along the end
        /// normal (within 0.02), so Radius is the centre distance / √2.
        /// </summary>
        private static TorusShapeDefinition CreateTorus90(Vector3D start, Vector3D startNormal, Vector3D end, Vector3D endNormal, double diameter)
        {
            var chord = end - start;
            var x = startNormal.Normalized;
            var y = endNormal.Normalized;
            if (Math.Abs(x.AngleTo(y) - Math.PI / 2) > 0.03) return null;
            if (Vector3D.Dot(chord, x) < 0) x = -x;
            if (Vector3D.Dot(chord, y) < 0) y = -y;

            var radius = chord.Magnitude / Math.Sqrt(2);
            if (radius < 0.001 ||
                Math.Abs(Vector3D.Dot(chord, x) - radius) > 0.02 || Math.Abs(Vector3D.Dot(chord, y) - radius) > 0.02)
                return null;

            y = (y - x * Vector3D.Dot(x, y)).Normalized;
            return new TorusShapeDefinition(1, Math.PI / 2, diameter, 1, radius, GetRotation(x, y), start);
        }

        /// <summary>
        /// Fits a torus to the vertices. Every normal line of a surface of revolution meets its
        /// axis, so the axis is fitted to the vertex normals of the curved faces first; then the
        /// tube section (an ellipse, or a circle unless elliptic) to the vertices in the plane
        /// through the axis, and the sweep from the vertices' angles around the axis. Returns null
        /// unless every tube vertex lies on the section within 2%, all other vertices (cap
        /// centres) lie inside the tube and the tube vertices go all round the section.
        /// </summary>
        private static TorusShapeDefinition FitTorus(PseudoMesh mesh, bool elliptic)
        {
            var vertices = mesh.GetVertices();
            var triangles = mesh.Triangles;

            // Faces sharing their plane with more than one other face are flat caps; a curved
            // tube has at most two per plane (the halves of a planar quad).
            var faceNormals = new List<Vector3D>();
            var planeKeys = new List<string>();
            for (var i = 0; i + 2 < triangles.Count; i += 3)
            {
                var n = CylinderDetector.CalculateSurfaceNormal(vertices[triangles[i]], vertices[triangles[i + 1]], vertices[triangles[i + 2]]);
                faceNormals.Add(n);
                planeKeys.Add(CylinderDetector.GetVectorKey(n) + " " + Math.Round(Vector3D.Dot(n, vertices[triangles[i]]), 3));
            }
            var planeCounts = planeKeys.GroupBy(k => k).ToDictionary(g => g.Key, g => g.Count());

            // Vertex normals weighted by the face angle at the vertex, and how many tube faces
            // share each edge.
            var normals = new Vector3D[vertices.Count];
            var edges = new Dictionary<(int, int), int>();
            for (var f = 0; f < faceNormals.Count; f++)
            {
                var n = faceNormals[f];
                if (n.Magnitude < 0.5 || planeCounts[planeKeys[f]] > 2) continue;
                for (var k = 0; k < 3; k++)
                {
                    var a = triangles[3 * f + k];
                    var b = triangles[3 * f + (k + 1) % 3];
                    var angle = (vertices[b] - vertices[a]).AngleTo(vertices[triangles[3 * f + (k + 2) % 3]] - vertices[a]);
                    normals[a] += n * angle;
                    var edge = (Math.Min(a, b), Math.Max(a, b));
                    edges[edge] = edges.TryGetValue(edge, out var count) ? count + 1 : 1;
                }
            }

            var onTube = normals.Select(n => n.Magnitude > 0).ToArray();
            // A vertex on the border of the tube faces has them on one side only, so its normal
            // leans off the plane through the axis; only inner vertices place the axis.
            var border = new bool[vertices.Count];
            foreach (var edge in edges.Where(e => e.Value == 1))
            {
                border[edge.Key.Item1] = true;
                border[edge.Key.Item2] = true;
            }
            var tube = Enumerable.Range(0, vertices.Count).Where(i => onTube[i]).ToList();
            var inner = tube.Where(i => !border[i]).ToList();
            if (inner.Count < 12) return null;

            // With Plücker coordinates (p × n, n) of a normal line and (a, m) of the axis, the two
            // meet when (p × n)·a + n·m = 0. Least squares with |a| = 1: m = -C⁻¹Bᵀa, and a is
            // the eigenvector of the smallest eigenvalue of A - BC⁻¹Bᵀ.
            var centre = Helper.GetCoG(inner.Select(i => vertices[i]));
            var sumA = new double[3, 3];
            var sumB = new double[3, 3];
            var sumC = new double[3, 3];
            foreach (var i in inner)
            {
                var n = normals[i].Normalized;
                var pn = (vertices[i] - centre) * n;
                for (var r = 0; r < 3; r++)
                {
                    for (var c = 0; c < 3; c++)
                    {
                        sumA[r, c] += Get(pn, r) * Get(pn, c);
                        sumB[r, c] += Get(pn, r) * Get(n, c);
                        sumC[r, c] += Get(n, r) * Get(n, c);
                    }
                }
            }

            Eigen(sumC, out var cValues, out var cVectors);
            // Normals that span no volume (a plane, a cylinder) leave the axis open.
            if (cValues[0] < 1e-9 * cValues[2]) return null;
            var cInverse = new double[3, 3];
            for (var r = 0; r < 3; r++)
                for (var c = 0; c < 3; c++)
                    for (var k = 0; k < 3; k++)
                        cInverse[r, c] += Get(cVectors[k], r) * Get(cVectors[k], c) / cValues[k];

            var schur = new double[3, 3];
            for (var r = 0; r < 3; r++)
            {
                for (var c = 0; c < 3; c++)
                {
                    schur[r, c] = sumA[r, c];
                    for (var i = 0; i < 3; i++)
                        for (var j = 0; j < 3; j++)
                            schur[r, c] -= sumB[r, i] * cInverse[i, j] * sumB[c, j];
                }
            }

            Eigen(schur, out _, out var sVectors);
            var axis = sVectors[0].Normalized;
            var moment = new double[3];
            for (var r = 0; r < 3; r++)
                for (var i = 0; i < 3; i++)
                    for (var j = 0; j < 3; j++)
                        moment[r] -= cInverse[r, i] * sumB[j, i] * Get(axis, j);
            var origin = centre + axis * new Vector3D(moment[0], moment[1], moment[2]);

            // Distance from the axis, height along it and angle around it of every vertex.
            var e1 = (axis * (Math.Abs(axis.X) < 0.9 ? new Vector3D(1, 0, 0) : new Vector3D(0, 1, 0))).Normalized;
            var e2 = axis * e1;
            var rho = new double[vertices.Count];
            var height = new double[vertices.Count];
            var theta = new double[vertices.Count];
            for (var i = 0; i < vertices.Count; i++)
            {
                var w = vertices[i] - origin;
                height[i] = Vector3D.Dot(w, axis);
                var radial = w - axis * height[i];
                rho[i] = radial.Magnitude;
                theta[i] = Math.Atan2(Vector3D.Dot(radial, e2), Vector3D.Dot(radial, e1));
            }

            // Section ellipse A·rho² + B·h² + C·rho + D·h = 1 through the tube vertices (A and B
            // are negative when the section does not enclose the axis); s holds the right-hand
            // side, then the solution.
            var m = new double[4, 4];
            var s = new double[4];
            foreach (var i in tube)
            {
                var row = new[] { rho[i] * rho[i], height[i] * height[i], rho[i], height[i] };
                for (var r = 0; r < 4; r++)
                {
                    s[r] += row[r];
                    for (var c = 0; c < 4; c++)
                        m[r, c] += row[r] * row[c];
                }
            }

            // Gaussian elimination with partial pivoting; a singular system fits no section.
            var scale = 0.0;
            foreach (var value in m) scale = Math.Max(scale, Math.Abs(value));
            for (var col = 0; col < 4; col++)
            {
                var pivot = col;
                for (var r = col + 1; r < 4; r++)
                    if (Math.Abs(m[r, col]) > Math.Abs(m[pivot, col])) pivot = r;
                if (Math.Abs(m[pivot, col]) <= 1e-12 * scale) return null;
                for (var c = 0; c < 4; c++) (m[col, c], m[pivot, c]) = (m[pivot, c], m[col, c]);
                (s[col], s[pivot]) = (s[pivot], s[col]);
                for (var r = col + 1; r < 4; r++)
                {
                    var f = m[r, col] / m[col, col];
                    for (var c = col; c < 4; c++) m[r, c] -= f * m[col, c];
                    s[r] -= f * s[col];
                }
            }

            for (var r = 3; r >= 0; r--)
            {
                for (var c = r + 1; c < 4; c++) s[r] -= m[r, c] * s[c];
                s[r] /= m[r, r];
            }

            if (s[0] * s[1] <= 0) return null;
            var radius = -s[2] / (2 * s[0]);
            var h0 = -s[3] / (2 * s[1]);
            var g = 1 + s[0] * radius * radius + s[1] * h0 * h0;
            if (g / s[0] <= 0) return null;
            var semiRadial = Math.Sqrt(g / s[0]);
            var semiAxial = Math.Sqrt(g / s[1]);
            if (!elliptic && Math.Abs(semiAxial - semiRadial) > 0.02 * semiRadial) return null;
            if (radius <= semiRadial) return null;

            var sectionAngles = new List<double>();
            for (var i = 0; i < vertices.Count; i++)
            {
                var x = (rho[i] - radius) / semiRadial;
                var y = (height[i] - h0) / semiAxial;
                var e = Math.Sqrt(x * x + y * y);
                if (onTube[i] ? Math.Abs(e - 1) > 0.02 : e > 1.02) return null;
                if (onTube[i]) sectionAngles.Add(Math.Atan2(y, x));
            }

            // A partial profile (a vessel knuckle, a spherical zone) leaves a gap in the section.
            if (LargestGap(sectionAngles, out _, out _) > 0.6 * Math.PI) return null;

            // The sweep covers the circle but its largest gap; a full ring has no gap wider than
            // its ring spacing.
            var gap = LargestGap(theta, out var startAngle, out var secondGap);
            var sweep = gap > 1.5 * secondGap ? 2 * Math.PI - gap : 2 * Math.PI;

            var u = e1 * Math.Cos(startAngle) + e2 * Math.Sin(startAngle);
            var start = origin + axis * h0 + u * radius;
            var diameter = elliptic ? 2 * semiRadial : semiRadial + semiAxial;
            return new TorusShapeDefinition(1, sweep, diameter, elliptic ? semiAxial / semiRadial : 1, radius, GetRotation(axis * u, -u), start);
        }

        private static double Get(Vector3D v, int index)
        {
            return index == 0 ? v.X : index == 1 ? v.Y : v.Z;
        }

        /// <summary>
        /// Largest gap between the angles round the circle, the angle that ends it and the second
        /// largest gap.
        /// </summary>
        private static double LargestGap(IEnumerable<double> angles, out double end, out double second)
        {
            var sorted = angles.OrderBy(a => a).ToList();
            var largest = 0.0;
            second = 0.0;
            end = 0;
            for (var i = 0; i < sorted.Count; i++)
            {
                var next = i + 1 < sorted.Count ? sorted[i + 1] : sorted[0] + 2 * Math.PI;
                var gap = next - sorted[i];
                if (gap > largest)
                {
                    second = largest;
                    largest = gap;
                    end = next;
                }
                else if (gap > second)
                {
                    second = gap;
                }
            }

            return largest;
        }

        /// <summary>
        /// Rotation angles of the frame whose local X, Y and Z = X × Y axes are x and y.
        /// </summary>
        private static Vector3D GetRotation(Vector3D x, Vector3D y)
        {
            return new Matrix4D { M00 = x.X, M10 = x.Y, M20 = x.Z, M01 = y.X, M11 = y.Y, M21 = y.Z, M22 = (x * y).Z }.Angles();
        }
    }
}
