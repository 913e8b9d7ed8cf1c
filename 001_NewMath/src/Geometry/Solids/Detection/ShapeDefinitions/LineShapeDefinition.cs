/*
 * Represents a polyline in 3D as an ordered list of points in local coordinates, plus a rotation
 * and a translation. From these it produces transformed edges, transformed corner points, a
 * renderable mesh and a command string. Each pair of consecutive vertices is one segment: GetEdges
 * yields one two-point polygon per segment, and PlaceLine builds a thin three-sided tube for each
 * one. Rotation and Translation are applied through a Matrix4D only when these results are built,
 * so Vertices always stay untransformed. Circles, handles, mid points, path and center are not
 * provided, and their methods throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions {
    public class LineShapeDefinition : ShapeDefinition {
        /// <summary>
        /// Points in local coordinates, in drawing order. The first constructor keeps the caller's
        /// list rather than a copy, so later changes to that list show up here.
        /// </summary>
        public readonly List<Vector3D> Vertices;

        public override Dimension Dimension => Dimension.ThreeD;

        public override ShapeType ShapeType => ShapeType.Line;

        public override bool SupportsCircles => false;

        public override bool SupportsEdges => true;

        public override bool SupportsHandles => false;

        public override bool SupportsCornerPoints => true;

        public override bool SupportsMidPoints => false;

        public override bool SupportsMeshGeneration => true;

        public override bool SupportsCollider => false;

        public override bool SupportsBounds => true;

        public override bool SupportsCenter => false;
        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }
        
        public LineShapeDefinition(int aspect, List<Vector3D> vertices, Vector3D rotation, Vector3D translation) {
            Aspect = aspect;
            Vertices = vertices;
            Rotation = rotation;
            Translation = translation;
        }

        public LineShapeDefinition(Solids.Body body) {
            Name = body.Name;
            Path = body.Path;
            Color = body.Color;
            Aspect = body.Aspect;
            Vertices = new List<Vector3D>();
            for (var i = 0; i < body.Vertices.Count / 3; i++) {
                Vertices.Add(new Vector3D(body.Vertices[i * 3].NumericValue.ToDouble(), body.Vertices[i * 3 + 1].NumericValue.ToDouble(),
                                          body.Vertices[i * 3 + 2].NumericValue.ToDouble()));
            }

            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        public override Collider GetCollider() {
            return new LineCollider();
        }

        public override IEnumerable<Circle3D> GetCircles() {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The method is lazy: the matrix is built when enumeration starts, so it uses Rotation and
        /// Translation as they are at that moment. Fewer than two points yield nothing.
        /// </summary>
        public override IEnumerable<Polygon3D> GetEdges() {
            if (Vertices.Count <= 1) yield break;
            var matrix = new Matrix4D(Rotation, Translation);
            for (var i = 0; i < Vertices.Count; i++) {
                var p1 = Vertices[i];
                // The last point has no successor, so it only ends the previous segment. n points
                // give n - 1 edges, and no edge joins the last point back to the first.
                if (i + 1 > Vertices.Count - 1) continue;
                var p2 = Vertices[i + 1];
                
                // now transform them using the matric
                var p1T = matrix.Transform(new Vector3D(p1.X, p1.Y, p1.Z));
                var p2T = matrix.Transform(new Vector3D(p2.X, p2.Y, p2.Z));
                
                yield return new Polygon3D(new[] { p1T, p2T });
            }
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles() {
            throw new NotSupportedException();
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles() {
            throw new NotSupportedException();
        }

        public override IEnumerable<Vector3D> GetCornerPoints() {
            var matrix = new Matrix4D(Rotation, Translation);
            // Every vertex is returned, including both ends of the line, transformed by the same
            // matrix as the edges.
            foreach (var p in Vertices) yield return new Vector3D(matrix.Transform(new Vector3D(p.X, p.Y, p.Z)));
        }

        public override IEnumerable<Vector3D> GetMidPoints() {
            throw new NotImplementedException();
        }

        /// <summary>
        /// quality is not used, because the tube width is fixed inside PlaceLine. The vertices are
        /// flattened into x, y, z triples because PlaceLine takes a raw array.
        /// </summary>
        public override PseudoMesh GetMesh(int quality) {
            var v = new double[Vertices.Count * 3];
            if (Vertices.Count > 0) {
                for (var i = 0; i <= Vertices.Count - 1; i++) {
                    v[i * 3] = Vertices[i].X;
                    v[i * 3 + 1] = Vertices[i].Y;
                    v[i * 3 + 2] = Vertices[i].Z;
                }
            }

            // Rotation reaches PlaceLine unconverted, whereas CommandString converts it with
            // ToDeg.
            return PlaceLine(Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, v, Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality) {
            throw new NotImplementedException();
        }

        public override Vector3D GetCenter() {
            throw new NotImplementedException();
        }

        /// <summary>
        /// For each segment, builds a tube along local X from 0 to the segment length, then places
        /// it with the segment's own matrix o combined with q for the whole shape. With fewer than
        /// two points (an array shorter than 6) the loop does not run, and an empty mesh is
        /// returned, coloured only when color is given.
        /// </summary>
        public static PseudoMesh PlaceLine(double rx, double ry, double rz, double tx, double ty, double tz, double[] vertices, Color32? color) {
            var q = new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));
            var c = new PseudoMesh();
            for (var segment = 0; segment < vertices.Length / 3 - 1; segment++) {
                // The diameter is 0.01, so the radius is 0.005. quadPnts = 3 makes the
                // cross-section a triangle.
                var lineWidth = 0.01;
                var quadPnts = 3;
                var p1 = new Vector3D(vertices[3 * segment], vertices[3 * segment + 1], vertices[3 * segment + 2]);
                // p2 is the segment's direction vector, not the second point. mag keeps its length
                // before it is normalized.
                var p2 = new Vector3D(vertices[3 * segment + 3], vertices[3 * segment + 4], vertices[3 * segment + 5]) - p1;
                var mag = p2.Magnitude;
                p2.Normalize();
                // Yaw comes from atan2(y, x) and pitch from -asin(z). Example: from (0,0,0) to
                // (0,0,2), mag is 2 and the direction is (0,0,1), so axisR is (0, -π/2, 0).
                var axisR = new Vector3D(0, -Math.Asin(p2.Normalized.Z), Math.Atan2(p2.Y, p2.X));
                var axisT = p1;
                var o = new Matrix4D(axisR, axisT);
                
                // o moves the segment to p1 with the yaw and pitch above, and q adds the shape's
                // Rotation and Translation.
                var matrix = q * o;
                
                // Start cap centre with its normal along -X, followed by the start ring.
                c.VerticesAdd(new Vector3D(0, 0, 0), new Vector3D(-1, 0, 0), matrix);
                for (var i = 0; i <= quadPnts - 1; i++) {
                    // Ring points sit at 120° steps with radius 0.005: i = 0 gives (0, -0.005, 0),
                    // and i = 1 gives (0, 0.0025, about 0.00433).
                    var v = new Vector3D(0,
                                         -Math.Cos(i * 2 * (Math.PI / quadPnts)) * lineWidth / 2,
                                         Math.Sin(i * 2 * (Math.PI / quadPnts)) * lineWidth / 2);
                    c.VerticesAdd(v, new Vector3D(-1, 0, 0), matrix);
                }

                // End cap centre at x = mag. The (lineWidth - lineWidth) / 2 terms are zero, so
                // the end ring points share the start ring's y and z.
                c.VerticesAdd(new Vector3D(mag,
                                           0 -
                                           (lineWidth - lineWidth) / 2,
                                           0 -
                                           (lineWidth -
                                            lineWidth) / 2),
                              new Vector3D(1, 0, 0), matrix);
                for (var i = 0; i <= quadPnts - 1; i++) {
                    var v = new Vector3D(mag,
                                         -Math.Cos(i * 2 * (Math.PI / quadPnts)) *
                                         lineWidth / 2 + 0 -
                                         (lineWidth - lineWidth) / 2,
                                         Math.Sin(i * 2 * (Math.PI / quadPnts)) *
                                         lineWidth / 2 + 0 -
                                         (lineWidth -
                                          lineWidth) / 2);
                    c.VerticesAdd(v, new Vector3D(1, 0, 0), matrix);
                }

                // The start ring is added again with normals for the sides. s is the point's
                // radial direction, v is the local tube axis (1, 0, 0), and w is derived from them
                // with Vector3D's * operator.
                for (var i = 0; i <= quadPnts - 1; i++) {
                    var p = new Vector3D(0,
                                         -Math.Cos(i * 2 * (Math.PI / quadPnts)) *
                                         lineWidth / 2,
                                         Math.Sin(i * 2 * (Math.PI / quadPnts)) *
                                         lineWidth / 2);
                    var l = new Vector3D(mag,
                                         -Math.Cos(i * 2 * (Math.PI / quadPnts)) *
                                         lineWidth / 2 + 0 -
                                         (lineWidth - lineWidth) / 2,
                                         Math.Sin(i * 2 * (Math.PI / quadPnts)) *
                                         lineWidth / 2 + 0 -
                                         (lineWidth -
                                          lineWidth) / 2);
                    var s = new Vector3D(p.X, p.Y, p.Z).Normalized;
                    var v = new Vector3D(l.X - p.X, l.Y - p.Y, l.Z - p.Z)
                        .Normalized;
                    var u = (s * v).Normalized;
                    var w = (v * u).Normalized;
                    c.VerticesAdd(p, w, matrix);
                }


                // The end ring is added again for the sides. Here s is (0, l.Y, l.Z), the same
                // radial direction as at the start, so matching start and end points get the same
                // normal.
                for (var i = 0; i <= quadPnts - 1; i++) {
                    var l = new Vector3D(mag,
                                         -Math.Cos(i * 2 * (Math.PI / quadPnts)) *
                                         lineWidth / 2 + 0 -
                                         (lineWidth - lineWidth) / 2,
                                         Math.Sin(i * 2 * (Math.PI / quadPnts)) *
                                         lineWidth / 2 + 0 -
                                         (lineWidth -
                                          lineWidth) / 2);
                    var p = new Vector3D(0,
                                         -Math.Cos(i * 2 * (Math.PI / quadPnts)) *
                                         lineWidth / 2,
                                         Math.Sin(i * 2 * (Math.PI / quadPnts)) *
                                         lineWidth / 2);
                    var s = new Vector3D(mag - l.X,
                                         l.Y - (0 - (lineWidth - lineWidth) / 2),
                                         l.Z - (0 - (lineWidth - lineWidth) / 2))
                        .Normalized;
                    var v = new Vector3D(l.X - p.X, l.Y - p.Y, l.Z - p.Z)
                        .Normalized;
                    var ua = (s * v).Normalized;
                    var w = (v * ua).Normalized;
                    c.VerticesAdd(l, w, matrix);
                }


                // n is the index where this segment's side vertices start: the vertex count so far
                // minus the two side rings just added, so earlier segments are counted too.
                var n = c.GetVertices().Count - 2 * quadPnts;
                // Each segment adds 14 vertices: a centre and ring of 3 at the start, the same at
                // the end, then 3 + 3 side vertices. The six triangles use only n to n+5, where n
                // to n+2 is the start side ring and n+3 to n+5 the end one. For the first segment,
                // n is 14 - 6 = 8.
                for (var i = 0; i <= quadPnts - 2; i++) {
                    c.TrianglesAdd(n + 1 + i, n + i, n + quadPnts + i);
                }

                // Wraps from ring index 2 back to index 0 with (n, n+2, n+5).
                c.TrianglesAdd(n, quadPnts - 1 + n, 2 * quadPnts - 1 + n);
                for (var i = 0; i <= quadPnts - 2; i++) {
                    c.TrianglesAdd(i + 1 + n, i + quadPnts + n,
                                   i + 1 + quadPnts + n);
                }

                // The second triangle of that wrap-around quad, (n+5, n+3, n).
                c.TrianglesAdd(2 * quadPnts - 1 + n, quadPnts + n, n);
            }

            if (color != null) {
                c.SetColors(color.Value);
            }

            return c;
        }

        /// <summary>
        /// Packs the rotation in degrees, the translation, then every vertex into one flat array of
        /// 6 + 3n values. It emits them as a single PlaceLine command through the shared
        /// ShapeDefinition.CommandString helper. Example: 2 vertices give 12 values.
        /// </summary>
        public override IEnumerable<string> CommandString() {
            var values = new double[6 + Vertices.Count * 3];
            values[0] = Rotation.X.ToDeg();
            values[1] = Rotation.Y.ToDeg();
            values[2] = Rotation.Z.ToDeg();
            values[3] = Translation.X;
            values[4] = Translation.Y;
            values[5] = Translation.Z;
            if (Vertices.Count > 0) {
                for (var i = 0; i <= Vertices.Count - 1; i++) {
                    values[6 + i * 3] = Vertices[i].X;
                    values[7 + i * 3] = Vertices[i].Y;
                    values[8 + i * 3] = Vertices[i].Z;
                }
            }

            yield return ShapeDefinition.CommandString(Aspect, "PlaceLine", values);
        }

        /// <summary>
        /// Example: 4 vertices give 3 segments and 18 triangles. Max keeps an empty list at 0
        /// instead of -6.
        /// </summary>
        public override int TriangleCount(int quality) {
            // Six triangles per segment, the sides of the three-sided tube PlaceLine builds.
            return System.Math.Max(Vertices.Count - 1, 0) * 6;
        }
    }
}
