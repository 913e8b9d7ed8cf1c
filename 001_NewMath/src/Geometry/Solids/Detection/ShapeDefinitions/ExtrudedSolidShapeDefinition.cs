/*
 * Describes an extruded solid: a closed 2D profile, optionally smoothed by a Bezier spline and
 * pierced by circular holes, is swept along its local X axis by Length and then placed in the
 * world by Rotation and Translation. Each profile point (x, y) maps to the local point (0, x, y)
 * on the near cap and (Length, x, y) on the far cap. Edges, corner points, the linear handle, the
 * mesh and the command string are all derived from the same Vertices, Length and pose. When Length
 * is below MinimumVolumeLength the shape is treated as a flat face, and only the near-cap geometry
 * is produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NewMath.Algebra;
using NewMath.Geometry.BezierSplines;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Polygons;
using NewMath.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;
using Polygon = NewMath.Geometry.Polygons.Tesselator.Polygon;

namespace NewMath.Geometry.Solids.Detection.ShapeDefinitions
{
    public class ExtrudedSolidShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Lengths at or above this threshold count as a volume; shorter ones are treated as a flat
        /// face by both IsVolumetric and PlaceExtrudedSolid.
        /// </summary>
        public const double MinimumVolumeLength = 0.0012;

        public readonly int BSplineDegree;

        public readonly double Length;

        /// <summary>
        /// Profile points of the closed outline; the last point joins back to the first, so no
        /// closing duplicate is needed.
        /// </summary>
        public readonly List<Vector2D> Vertices;

        public readonly List<Circle2D> CircularHoles;

        public override Vector3D Rotation { get; set; }

        public override Vector3D Translation { get; set; }

        public override Dimension Dimension
        {
            get { return Dimension.ThreeD; }
        }

        public override ShapeType ShapeType
        {
            get { return ShapeType.ExtrudedSolid; }
        }

        /// <summary>
        /// Each capability reported as false here has a matching override that throws
        /// NotSupportedException (GetCircles, GetMidPoints, GetCenter).
        /// </summary>
        public override bool SupportsCircles
        {
            get { return false; }
        }

        public override bool SupportsEdges
        {
            get { return true; }
        }

        public override bool SupportsHandles
        {
            get { return true; }
        }

        public override bool SupportsCornerPoints
        {
            get { return true; }
        }

        public override bool SupportsMidPoints
        {
            get { return false; }
        }

        public override bool SupportsMeshGeneration
        {
            get { return true; }
        }

        public override bool SupportsBounds
        {
            get { return true; }
        }

        public override bool SupportsCenter
        {
            get { return false; }
        }

        /// <summary>
        /// Same as the full constructor with no circular holes; the null list is accepted by
        /// PlaceExtrudedSolid, which skips hole generation when it is null.
        /// </summary>
        public ExtrudedSolidShapeDefinition(int aspect, int bSplineDegree, double length, List<Vector2D> vertices,
            Vector3D rotation, Vector3D translation) : this(aspect, bSplineDegree, length, vertices, null, rotation, translation)
        {
            
        }

        /// <summary>
        /// The vertex and hole lists are stored by reference, so later changes to them by the
        /// caller show up in this definition.
        /// </summary>
        public ExtrudedSolidShapeDefinition(int aspect, int bSplineDegree, double length, List<Vector2D> vertices, List<Circle2D> circularHoles, Vector3D rotation,
            Vector3D translation)
        {
            Aspect = aspect;
            BSplineDegree = bSplineDegree;
            Length = length;
            Vertices = vertices;
            CircularHoles = circularHoles;
            Rotation = rotation;
            Translation = translation;
        }
        
        /// <summary>
        /// Reads the body's flat Vertices list as alternating X and Y values; the integer division
        /// drops a trailing unpaired value, so 5 entries give 2 points.
        /// </summary>
        public ExtrudedSolidShapeDefinition(Solids.Body body)
        {
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            CircularHoles = body.CircularHoles;
            
            Aspect = body.Aspect;
            Length = body.Length1;
            BSplineDegree = body.BSplineDegree1;

            Vertices = new List<Vector2D>();
            for (var i = 0; i < body.Vertices.Count / 2; i++)
                Vertices.Add(new Vector2D(body.Vertices[i * 2].NumericValue.ToDouble(),
                    body.Vertices[i * 2 + 1].NumericValue.ToDouble()));

            Rotation = body.Rotation;
            Translation = body.Translation;
        }

        public override Collider GetCollider()
        {
           return new ExtrudedSolidCollider(this);
        }

        public override IEnumerable<Circle3D> GetCircles()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// For each profile edge this yields the near-cap segment; a volumetric shape also yields
        /// the side edge from that vertex and the matching far-cap segment. For 4 vertices this
        /// gives 12 segments, or 4 when flat. An empty profile yields nothing.
        /// </summary>
        public override IEnumerable<Polygon3D> GetEdges()
        {
            if (Vertices.Count > 0)
            {
                var matrix = new Matrix4D(Rotation, Translation);
                for (var i = 0; i < Vertices.Count; i++)
                {
                    // The last vertex pairs with the first to close the outline.
                    var v2 = i < Vertices.Count - 1 ? Vertices[i + 1] : Vertices[0];
                    var v = Vertices[i];
                    var a = matrix.Transform(new Vector3D(0, v.X, v.Y));
                    var c = matrix.Transform(new Vector3D(0, v2.X, v2.Y));
                    yield return new Polygon3D(new[] {a, c});
                    if (IsVolumetric)
                    {
                        var b = matrix.Transform(new Vector3D(Length, v.X, v.Y));
                        var d = matrix.Transform(new Vector3D(Length, v2.X, v2.Y));
                        yield return new Polygon3D(new[] {a, b});
                        yield return new Polygon3D(new[] {b, d});
                    }
                }
            }
        }

        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            yield break;
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            // Yields one linear handle, passing zero, positive infinity, the current Length, an
            // empty label and the shape's pose.
            yield return new LinearHandleShapeDefinition(Aspect, 0, double.PositiveInfinity, Length, string.Empty,
                Rotation, Translation);
        }

        /// <summary>
        /// Yields each vertex on the near cap, followed by its far-cap copy when volumetric, so 3
        /// vertices give 6 points, or 3 when flat.
        /// </summary>
        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            var matrix = new Matrix4D(Rotation, Translation);
            foreach (var v in Vertices)
            {
                yield return new Vector3D(matrix.Transform(new Vector3D(0, v.X, v.Y)));
                if (IsVolumetric)
                {
                    yield return new Vector3D(matrix.Transform(new Vector3D(Length, v.X, v.Y)));
                }
            }
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Flattens Vertices into an X, Y, X, Y array, which is the layout PlaceExtrudedSolid
        /// expects, and passes quality, the holes and the colour through unchanged.
        /// </summary>
        public override PseudoMesh GetMesh(int quality)
        {
            var coordinates = new double[Vertices.Count * 2];
            if (Vertices.Count > 0)
                for (var i = 0; i <= Vertices.Count - 1; i++)
                {
                    coordinates[i * 2] = Vertices[i].X;
                    coordinates[i * 2 + 1] = Vertices[i].Y;
                }

            return PlaceExtrudedSolid(
                BSplineDegree,
                Length,
                Rotation.X, Rotation.Y, Rotation.Z,
                Translation.X, Translation.Y, Translation.Z,
                coordinates,
                quality,
                CircularHoles,
                true,
                Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotSupportedException();
        }


        public override Vector3D GetCenter()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Builds the mesh in local coordinates, with the profile in the YZ plane and the extrusion
        /// along X. Each vertex is transformed by the rotation and translation matrix as it is
        /// added.
        /// </summary>
        public static PseudoMesh PlaceExtrudedSolid(int bs, double l1, double rx, double ry, double rz, double tx,
            double ty, double tz,
            double[] vertices,
            int edges,
            List<Circle2D> circularHoles,
            bool showCaps,
            Color32? color)
        {
            // Uses the same test as IsVolumetric, so the mesh and the edges agree on whether the
            // shape is flat.
            var hasVolume = l1 >= MinimumVolumeLength;
            var points = new List<Vector2D>();
            var matrix = new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));
            // Pairs consecutive array entries into points; an odd trailing value is ignored.
            for (var i = 0; i < vertices.Length / 2; i++)
            {
                points.Add(new Vector2D(vertices[2 * i], vertices[2 * i + 1]));
            }

            // A degree of zero or less keeps the raw polygon; otherwise the spline's sampled
            // points replace the profile. The spline is also told whether the shape is flat.
            if (bs > 0)
            {
                var spline = new BezierSpline(bs, points, !hasVolume);
                points = spline.Points;
            }

            var poly = new Polygon();
            var holes = new List<Polygon>();
            if (circularHoles != null)
            {
                foreach (var hole in circularHoles)
                {
                    // Each circle becomes a 72-sided polygon, one vertex every 5 degrees (pi/36
                    // radians). Since x uses sine and y uses cosine, j = 0 lands at (px, py + r)
                    // and the points then run clockwise.
                    var d = hole.Radius * 2;
                    var px = hole.Position.X;
                    var py = hole.Position.Y;
                    var pHole = new Polygon();

                    for (var j = 0; j < 72; j++)
                    {
                        pHole.Vertices.Add(new Vector2D(
                            Math.Sin((j * Math.PI) / 36) * d / 2 + px,
                            Math.Cos((j * Math.PI) / 36) * d / 2 + py)
                        );
                    }

                    holes.Add(pHole);
                }
            }

            foreach (var v in points)
            {
                poly.Vertices.Add(v);
            }

            // Simplifies the outline with tolerances 0.001 and 1e-05 before tessellation.
            Tesselator.Simplify(poly, 0.001, 1e-05);
            var mesh = new PseudoMesh();
            // For a flat shape only a single face is built, at x = 0 with normal -X, and the
            // tessellator's triangle indices are used as they are.
            if (!hasVolume)
            {
                var result = Tesselator.CreateTriangles(poly, holes);
                var idx = result.GetTriangles();
                foreach (var vc in result.GetVertices())
                {
                    mesh.VerticesAdd(new Vector3D(0, vc.X, vc.Y),
                        new Vector3D(-1, 0, 0),
                        matrix);
                }

                for (var i = 0; i < idx.Count; i += 3)
                {
                    mesh.TrianglesAdd(
                        idx[i],
                        idx[i + 1],
                        idx[i + 2]);
                }
            }
            else
            {
                // The volumetric path also asks the tessellator for the loops it produced, and
                // builds the side walls from them.
                var result = Tesselator.CreateTriangles(poly, holes, out IList<Polygon> holesFromMesh);
                foreach (var hole in holesFromMesh)
                {
                    // Captured per loop, because every segment appends four vertices and the
                    // triangle indices are relative to this loop's first vertex.
                    var verticesStart = mesh.GetVertices(false).Count;
                    var polyVtx = hole.Vertices;
                    for (var i = 0; i < polyVtx.Count; i++)
                    {
                        var p0 = polyVtx[i];
                        // Wraps the final segment back to the loop's first vertex.
                        var j = i + 1;
                        if (j == polyVtx.Count) j = 0;
                        var p1 = polyVtx[j];
                        var v00 = new Vector3D(l1, p0.X, p0.Y);
                        var v10 = new Vector3D(0, p0.X, p0.Y);
                        var v01 = new Vector3D(0, p1.X, p1.Y);
                        var v11 = new Vector3D(l1, p1.X, p1.Y);

                        // One normal is shared by all four vertices of the quad, so each wall
                        // segment is shaded flat rather than smoothed across corners. The
                        // tessellator's outer loops run anticlockwise and its holes clockwise, so
                        // this normal points out of the solid.
                        var normal = (v01 - v10).Normalized * (v00 - v10).Normalized;

                        mesh.VerticesAdd(v10, normal, matrix);
                        mesh.VerticesAdd(v00, normal, matrix);
                        mesh.VerticesAdd(v01, normal, matrix);
                        mesh.VerticesAdd(v11, normal, matrix);

                        // Two triangles, (v10, v01, v00) and (v00, v01, v11), split the quad along
                        // its diagonal and face the way the normal points.
                        mesh.TrianglesAdd(verticesStart + i * 4 + 0, verticesStart + i * 4 + 2,
                            verticesStart + i * 4 + 1, true, false, true);
                        mesh.TrianglesAdd(verticesStart + i * 4 + 1, verticesStart + i * 4 + 2,
                            verticesStart + i * 4 + 3, false, true, true);
                    }
                }

                // The cap vertices come after all wall vertices, so cap triangle indices are
                // offset by this count.
                var verticesStart2 = mesh.GetVertices(false).Count;
                var idx = result.GetTriangles();

                // Each tessellated vertex is added twice: the near-cap copy at an even offset with
                // normal -X, and the far-cap copy at the next odd offset with normal +X.
                // Tessellator vertex 3 therefore becomes offset 6 and 7.
                foreach (var v in result.GetVertices())
                {
                    mesh.VerticesAdd(new Vector3D(0, v.X, v.Y), new Vector3D(-1, 0, 0), matrix);
                    mesh.VerticesAdd(new Vector3D(l1, v.X, v.Y), new Vector3D(1, 0, 0), matrix);
                }

                for (var i = 0; i < idx.Count; i += 3)
                {
                    mesh.TrianglesAdd(
                        verticesStart2 + idx[i] * 2,
                        verticesStart2 + idx[i + 1] * 2,
                        verticesStart2 + idx[i + 2] * 2,
                        false, false, false);
                    // The far cap reverses the index order of the near-cap triangle, so its
                    // winding faces +X instead of -X.
                    mesh.TrianglesAdd(
                        verticesStart2 + idx[i + 2] * 2 + 1,
                        verticesStart2 + idx[i + 1] * 2 + 1,
                        verticesStart2 + idx[i] * 2 + 1,
                        false, false, false);
                }
            }

            // Colours are applied only when a colour is supplied; otherwise the mesh keeps
            // whatever SetColors would have replaced.
            if (color.HasValue)
            {
                mesh.SetColors(color.Value);
            }

            return mesh;
        }

        /// <summary>
        /// Packs eight header values, then the vertices. The header holds the spline degree, the
        /// length, the rotation converted to degrees and the translation as it stands. The array
        /// size 7 + 2n + 1 equals 8 + 2n, so 3 vertices give 14 values, with the first vertex at
        /// indices 8 and 9.
        /// </summary>
        public override IEnumerable<string> CommandString()
        {
            var parameters = new double[7 + Vertices.Count * 2 + 1];
            parameters[0] = BSplineDegree;
            parameters[1] = Length;
            parameters[2] = Rotation.X.ToDeg();
            parameters[3] = Rotation.Y.ToDeg();
            parameters[4] = Rotation.Z.ToDeg();
            parameters[5] = Translation.X;
            parameters[6] = Translation.Y;
            parameters[7] = Translation.Z;

            if (Vertices.Count > 0)
            {
                for (var i = 0; i <= Vertices.Count - 1; i++)
                {
                    parameters[8 + i * 2] = Vertices[i].X;
                    parameters[9 + i * 2] = Vertices[i].Y;
                }
            }

            yield return CommandString(Aspect, "PlaceExtrudedSolid", parameters);
        }

        /// <summary>
        /// Returns twice the vertex count whatever the quality, so 5 vertices report 10 triangles.
        /// </summary>
        public override int TriangleCount(int quality)
        {
            return Vertices.Count * 2;
        }

        /// <summary>
        /// True when Length reaches MinimumVolumeLength; it decides whether edges and corner points
        /// include the far cap.
        /// </summary>
        private bool IsVolumetric
        {
            get { return Length >= MinimumVolumeLength; }
        }
    }
}
