/*
 * Describes a solid made by sweeping a 2D profile of points around an axis, and derives its
 * detection features, its mesh and its command text from that profile. Each profile point holds an
 * axial X and a radial Y. Every feature builder negates X. The mesh places a point at angle t as
 * (-X, -sin t·Y, cos t·Y) before applying the pose matrix built from Rotation and Translation.
 * Circles, edges, corner points and midpoints use only the first and last profile points, found by
 * CalculateStartAndEnd, so they need at least one vertex. GetMesh flattens the profile and hands
 * it to the static PlaceRotationalSolid, whose argument order CommandString mirrors.
 */
using System;
using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.BezierSplines;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Solids.Detection;
using UnityEngine;


namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class RotationalSolidShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Values above zero make PlaceRotationalSolid replace the profile with the points of a
        /// BezierSpline of this degree; zero or less keeps the straight polyline.
        /// </summary>
        public readonly int BSplineDegree;
        /// <summary>
        /// Sweep angle passed straight to Math.Sin and Math.Cos in the mesh, so it is held in
        /// radians; CommandString writes it through Helper.ToDeg.
        /// </summary>
        public readonly double Angle;
        /// <summary>
        /// Profile points in order, where X runs along the axis and Y is the distance from it. The
        /// list is held by reference, so copies made by Clone share it.
        /// </summary>
        public readonly List<Vector2D> Vertices;

        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }
        public override Dimension Dimension => Dimension.ThreeD;
        public override ShapeType ShapeType => ShapeType.RotationalSolid;
        public override bool SupportsCircles => true;
        public override bool SupportsEdges => true;
        public override bool SupportsHandles => false;
        public override bool SupportsCornerPoints => true;
        public override bool SupportsMidPoints => true;
        public override bool SupportsMeshGeneration => true;
        public override bool SupportsBounds => true;
        public override bool SupportsCenter => false;

        public RotationalSolidShapeDefinition(int aspect, int bSplineDegree, double angle, List<Vector2D> vertices, Vector3D rotation, Vector3D translation)
        {
            this.Aspect = aspect;
            this.Angle = angle;
            this.Vertices = vertices;
            this.Rotation = rotation;
            this.Translation = translation;
            this.BSplineDegree = bSplineDegree;
        }

        /// <summary>
        /// Body.Vertices is a flat list of alternating X and Y values. The pair count uses integer
        /// division, so an odd count drops the last value; for example, 5 values give 2 points.
        /// </summary>
        public RotationalSolidShapeDefinition(Solids.Body body)
        {
            this.Visible = body.Visible;
            this.Color = body.Color;
            this.Name = body.Name;
            this.Path = body.Path;
            this.Aspect = body.Aspect;

            this.Angle = body.Angle1;
            this.BSplineDegree = body.BSplineDegree1;
            this.Vertices = new List<Vector2D>();
            for (var i = 0; i < body.Vertices.Count / 2; i++)
            {
                this.Vertices.Add(new Vector2D(Helper.ToDouble(body.Vertices[i * 2].NumericValue),
                                               Helper.ToDouble(body.Vertices[i * 2 + 1].NumericValue)));
            }

            this.Rotation = body.Rotation;
            this.Translation = body.Translation;
        }

        public override Colliders.Collider GetCollider()
        {
            return new Colliders.RotationalSolidCollider(this);
        }

        public override IEnumerable<Circle3D> GetCircles()
        {
            // The local X axis is the axis of revolution, and rotating it gives the world normal
            // that both end circles share.
            var normal = new Vector3D(1, 0, 0);
            var rotationMatrix = new Matrix4D(this.Rotation, default(Vector3D));
            normal = rotationMatrix.Transform(normal);

            double xEnd, yEnd, xStart, yStart;

            this.CalculateStartAndEnd(out xStart, out xEnd, out yStart, out yEnd);

            // Each end circle sits on the axis at the first or last profile X and takes that
            // point's Y as its radius. The two circles get opposite normals.
            yield return new Circle3D(Translation + xStart * normal, -normal, yStart);
            yield return new Circle3D(Translation + xEnd * normal, normal, yEnd);
        }

        public override IEnumerable<Polygon3D> GetEdges()
        {
            var matrix = new Matrix4D(this.Rotation, this.Translation);
            double xStart, xEnd, yStart, yEnd;
            
            CalculateStartAndEnd(out xStart, out xEnd, out yStart, out yEnd);
             
            // The start points are the axis point and the profile's first point at four quarter
            // turns (±Y and ±Z). The end points mirror them, and each edge pairs a start point
            // with its matching end point.
            var startCenter = matrix.Transform(new Vector3D(xStart, 0, 0));
            var startLowerEnd = matrix.Transform(new Vector3D(xStart, -yStart, 0));
            var startUpperEnd = matrix.Transform(new Vector3D(xStart, yStart, 0));
            var startLeftEnd = matrix.Transform(new Vector3D(xStart, 0, -yStart));
            var startRightEnd = matrix.Transform(new Vector3D(xStart, 0, yStart));
            
            var endCenter = matrix.Transform(new Vector3D(xEnd, 0, 0));
            var endLowerEnd = matrix.Transform(new Vector3D(xEnd, -yEnd, 0));
            var endUpperEnd = matrix.Transform(new Vector3D(xEnd, yEnd, 0));
            var endLeftEnd = matrix.Transform(new Vector3D(xEnd, 0, -yEnd));
            var endRightEnd = matrix.Transform(new Vector3D(xEnd, 0, yEnd));
            
            // Only the first edge is tagged as the center line. The four surface lines join the
            // first and last profile points directly and skip any vertices between them.
            yield return new Polygon3D(new[] { startCenter, endCenter }, DetectionEdgeType.CenterLine);
            yield return new Polygon3D(new[] { startLowerEnd, endLowerEnd });
            yield return new Polygon3D(new[] { startUpperEnd, endUpperEnd });
            yield return new Polygon3D(new[] { startLeftEnd, endLeftEnd });
            yield return new Polygon3D(new[] { startRightEnd, endRightEnd });
        }

        /// <summary>
        /// Matches SupportsHandles being false.
        /// </summary>
        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            throw new System.NotSupportedException();
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            throw new System.NotSupportedException();
        }

        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            var matrix = new Matrix4D(this.Rotation, this.Translation);

            double xStart, xEnd, yStart, yEnd;

            this.CalculateStartAndEnd(out xStart, out xEnd, out yStart, out yEnd);

            // These are the same eight rim points used by the surface edges of GetEdges: four
            // quarter-turn points on each end circle.
            yield return new Vector3D(matrix.Transform(new Vector3D(xStart, -yStart, 0)));
            yield return new Vector3D(matrix.Transform(new Vector3D(xStart, yStart, 0)));
            yield return new Vector3D(matrix.Transform(new Vector3D(xStart, 0, -yStart)));
            yield return new Vector3D(matrix.Transform(new Vector3D(xStart, 0, yStart)));
            yield return new Vector3D(matrix.Transform(new Vector3D(xEnd, -yEnd, 0)));
            yield return new Vector3D(matrix.Transform(new Vector3D(xEnd, yEnd, 0)));
            yield return new Vector3D(matrix.Transform(new Vector3D(xEnd, 0, -yEnd)));
            yield return new Vector3D(matrix.Transform(new Vector3D(xEnd, 0, yEnd)));
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            // Each edge from GetEdges has exactly two vertices, so averaging them gives five
            // midpoints, the first of which lies on the axis.
            foreach (var polygon in this.GetEdges())
            {
                yield return (polygon.Vertices[0] + polygon.Vertices[1]) / 2.0;
            }
        }

        public override PseudoMesh GetMesh(int quality)
        {
            // An empty profile gives an empty array, and PlaceRotationalSolid then produces no
            // triangles.
            double[] coordinates = new double[Vertices.Count * 2];

            if (this.Vertices.Count > 0)
            {
                for (int i = 0; i <= this.Vertices.Count - 1; i++)
                {
                    coordinates[i * 2] = Vertices[i].X;
                    coordinates[i * 2 + 1] = Vertices[i].Y;
                }
            }

            // The quality value becomes the number of angular steps in the sweep.
            return PlaceRotationalSolid(this.Angle, this.BSplineDegree, this.Rotation.X, this.Rotation.Y, this.Rotation.Z, this.Translation.X, this.Translation.Y,
                                        this.Translation.Z, coordinates, quality, this.Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new System.NotImplementedException();
        }

        public override Vector3D GetCenter()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Creation of a rotational solid on the basis of 2D polylines by means of mesh generation
        /// </summary>
        /// <param name="a1">Angle</param>
        /// <param name="bs">Degree of the B-spline to be created</param>
        /// <param name="rx">Rotation about X-axis</param>
        /// <param name="ry">Rotation about Y-axis</param>
        /// <param name="rz">Rotation about Z-axis</param>
        /// <param name="tx">Translation in X-axis</param>
        /// <param name="ty">Translation in Y-axis</param>
        /// <param name="tz">Translation in Z-axis</param>
        /// <param name="vertices">Interpolation points at XY position of dialog (X, Y)*n</param>
        /// <param name="edges">Number of triangles used in rotation (approximated circle)</param>
        /// <returns>3D-mesh</returns>
        public static PseudoMesh PlaceRotationalSolid(double a1, int bs, double rx, double ry, double rz, double tx,
                                                             double ty, double tz, double[] vertices, int edges, Color32? color)
        {
            // With an odd-length input the last value is ignored, because the pair count uses
            // integer division.
            var polyline = new List<Vector2D>();
            var matrix = new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));
            var mesh = new PseudoMesh();

            for (int i = 0; i < vertices.Length / 2; i++)
            {
                polyline.Add(new Vector2D(vertices[2 * i], vertices[2 * i + 1]));
            }

            // The spline's points replace the polyline, so the mesh follows the smoothed curve
            // rather than the input points.
            if (bs > 0)
            {
                var spline = new BezierSpline(bs, polyline, true);
                polyline = spline.Points;
            }

            // Each profile segment is swept in a number of equal steps set by edges. Fewer than
            // two points means no segment and therefore an empty mesh.
            for (var seg = 0; seg < polyline.Count - 1; seg++)
            {
                for (var i = 0; i < edges; i++)
                {
                    // The step angles split the sweep evenly. For example, a1 = π and edges = 4
                    // give the (t1, t2) pairs (0, π/4) through (3π/4, π).
                    var t1 = i * a1 / edges;
                    var t2 = (i + 1) * a1 / edges;

                    // bl1 and bl2 are the segment's ends at angle t1, and bl3 and bl4 are the same
                    // ends at t2. At t = 0 a point (X, Y) maps to (-X, 0, Y), so the sweep turns
                    // about the X axis.
                    var bl1 = new Vector3D(-polyline[seg].X, -Math.Sin(t1) * polyline[seg].Y,
                                            Math.Cos(t1) * polyline[seg].Y);
                    var bl2 = new Vector3D(-polyline[seg + 1].X, -Math.Sin(t1) * polyline[seg + 1].Y,
                                            Math.Cos(t1) * polyline[seg + 1].Y);

                    var bl3 = new Vector3D(-polyline[seg].X, -Math.Sin(t2) * polyline[seg].Y,
                                                Math.Cos(t2) * polyline[seg].Y);
                    var bl4 = new Vector3D(-polyline[seg + 1].X, -Math.Sin(t2) * polyline[seg + 1].Y,
                                                Math.Cos(t2) * polyline[seg + 1].Y);

                    var normVec = new Vector3D();
                    // Builds the per-vertex vector for the t1 edge. It applies Vector3D's *
                    // operator to the edge direction and the direction from the origin to bl1,
                    // normalizes the result, then combines it again with the edge direction. c2
                    // repeats this for the t2 edge.
                    normVec = (bl2 - bl1).Normalized * (bl1 - new Vector3D()).Normalized;
                    var normal1 = normVec.Normalized;
                    normVec = bl2 - bl1;
                    var c1 = normal1 * normVec.Normalized;

                    normVec = (bl4 - bl3).Normalized * (bl3 - new Vector3D()).Normalized;
                    var normal2 = normVec.Normalized;
                    normVec = bl4 - bl3;
                    var c2 = normal2 * normVec.Normalized;

                    // Every iteration adds four vertices in this fixed order, and the index
                    // formula below depends on that and on the mesh starting empty.
                    mesh.VerticesAdd(bl1, c1, matrix);
                    mesh.VerticesAdd(bl2, c1, matrix);
                    mesh.VerticesAdd(bl3, c2, matrix);
                    mesh.VerticesAdd(bl4, c2, matrix);

                    // Index of this quad's first vertex. For example, seg = 1, edges = 8 and i = 3
                    // give 32 + 12 = 44, so the triangles are (44, 46, 45) and (45, 46, 47).
                    var vi = seg * edges * 4 + i * 4;
                    mesh.TrianglesAdd(vi + 0, vi + 2, vi + 1);
                    mesh.TrianglesAdd(vi + 1, vi + 2, vi + 3);
                }
            }

            if (color != null)
            {
                mesh.SetColors(color.Value);
            }

            return mesh;
        }

        public override IEnumerable<string> CommandString()
        {
            // Eight fixed slots (indices 0 to 7) plus two per vertex. For example, 3 vertices give
            // 14 values, with the last pair at indices 12 and 13.
            double[] args = new double[7 + Vertices.Count * 2 + 1];
            // Angles go through Helper.ToDeg, while translations and vertex coordinates are
            // written as stored.
            args[0] = Helper.ToDeg(this.Angle);
            args[1] = this.BSplineDegree;
            args[2] = Helper.ToDeg(Rotation.X);
            args[3] = Helper.ToDeg(Rotation.Y);
            args[4] = Helper.ToDeg(Rotation.Z);
            args[5] = this.Translation.X;
            args[6] = this.Translation.Y;
            args[7] = this.Translation.Z;
            if (Vertices.Count > 0)
            {
                for (int i = 0; i <= Vertices.Count - 1; i++)
                {
                    args[8 + i * 2] = Vertices[i].X;
                    args[9 + i * 2] = Vertices[i].Y;
                }
            }

            yield return CommandString(Aspect, "PlaceRotationalSolid", args);
        }

        public override int TriangleCount(int quality)
        {
            return 0;
        }

        /// <summary>
        /// X values are negated to match the mesh mapping. An empty Vertices list makes the indexer
        /// throw ArgumentOutOfRangeException.
        /// </summary>
        private void CalculateStartAndEnd(out double xStart, out double xEnd, out double yStart, out double yEnd)
        {
            xStart = -Vertices[0].X;
            xEnd = -Vertices[Vertices.Count - 1].X;

            yStart = Vertices[0].Y;
            yEnd = Vertices[Vertices.Count - 1].Y;
        }
    }
}
