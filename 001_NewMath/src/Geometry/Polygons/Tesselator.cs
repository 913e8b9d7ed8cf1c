/*
 * Triangulates a 2D polygon, optionally with areas cut out of it, into a Mesh2D. The outline and
 * any subtraction polygons are first simplified in place, then scaled onto an integer grid and
 * combined by the Clipper library. The results are scaled back and fed to the LibTessDotNet
 * tessellator. A difference clip gives the returned mesh; an intersection clip can also give a
 * mesh of the removed area, and a second tessellation pass can return the boundary outlines. A
 * separate routine halves triangles along their longest edge until every edge is shorter than a
 * limit.
 */
using NewMath.Algebra;
using NewMath.Geometry.Mesh;
using NewMath.Geometry.Polygons.Clipper;
using NewMath.Geometry.Polygons.LibTessDotNet;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NewMath.Geometry.Polygons
{
    public class Tesselator
    {
        #region Private Constants
        /// <summary>
        /// Clipper works on integers, so world coordinates are multiplied by 10000 and rounded,
        /// giving a grid of 0.0001 units; x = 1.23456 becomes round(12345.6) = 12346 and comes back
        /// as 1.2346. This must stay the reciprocal of _clipperToWorldSpace or round-tripped
        /// geometry shifts.
        /// </summary>
        private const double _worldToClipperSpace = 10000.0;

        private const double _clipperToWorldSpace = 0.0001;
        #endregion

        #region Public Methods -> Simplification
        /// <summary>
        /// Edits the polygon's own vertex list. A vertex is dropped when the angle AngleTo reports
        /// between its incoming and outgoing directions is below angleDeviation, or when it lies
        /// within distanceDeviation of its original predecessor. Polygons with zero or one vertex
        /// are left unchanged.
        /// </summary>
        public static void Simplify(Polygon polygon, double distanceDeviation = 1.0e-3, double angleDeviation = 1.0e-5)
        {
            var vertices = polygon.Vertices;

            if (vertices.Count <= 1) return;

            var newVertices = new List<Vector2D>();
            for (int i = 0; i < vertices.Count; i++)
            {
                var current = vertices[i];
                // Indices wrap so the vertices form a closed ring; vertex 0's predecessor is the
                // last vertex and the last vertex's successor is vertex 0.
                var prev = i == 0 ? vertices.Last() : vertices[i - 1];
                var next = i == vertices.Count - 1 ? vertices[0] : vertices[i + 1];

                var d0 = (current - prev).Normalized;
                var d1 = (next - current).Normalized;

                var angle = d0.AngleTo(d1);
                if (angle < angleDeviation) continue; //skip this vertex

                var prevDist = (current - prev).Magnitude;

                // The distance is measured to the original predecessor, not to the last kept
                // vertex, so a run of points each 0.0005 apart is dropped entirely with the
                // default deviation.
                if (prevDist <= distanceDeviation) continue; //skip this vertex

                newVertices.Add(vertices[i]);
            }

            // The list is cleared and refilled because Vertices is a readonly field; the caller's
            // list instance stays the same object.
            vertices.Clear();
            foreach (var newVertex in newVertices)
                vertices.Add(newVertex);
        }
        #endregion

        #region Public Methods -> Sub-Triangles
        public struct Triangle2D
        {
            public Vector2D A;
            public Vector2D B;
            public Vector2D C;


            /// <summary>
            /// Reads only the first three entries, so the list needs at least three items.
            /// </summary>
            public Triangle2D(IList<Vector2D> t)
            {
                A = t[0];
                B = t[1];
                C = t[2];
            }
            public Triangle2D(Vector2D a, Vector2D b, Vector2D c)
            {
                A = a; B = b; C = c;
            }
        }

        /// <summary>
        /// Splits triangle a,b,c at the midpoint of edge b–c into two halves that share corner a,
        /// each with half the area; callers pass the edge to halve as b–c.
        /// </summary>
        private static void AddSubTriangles(Queue<Triangle2D> q, Vector2D a, Vector2D b, Vector2D c)
        {
            var halfPoint = (b + c) / 2.0;
            q.Enqueue(new Triangle2D(a, b, halfPoint));
            q.Enqueue(new Triangle2D(a, halfPoint, c));
        }

        /// <summary>
        /// Works breadth-first. Triangles whose three edges are all strictly shorter than maxLength
        /// go to the result; others are halved and re-queued, so the output order differs from the
        /// input. For example, with maxLength 0.1 a right triangle with legs 0.1 is split at its
        /// 0.1414 hypotenuse, then each half at its 0.1 edge, giving four triangles with edges
        /// 0.0707, 0.05 and 0.05. With maxLength at or below zero the test never passes and the
        /// loop does not end.
        /// </summary>
        public static List<Triangle2D> CreateSubTriangles(List<Triangle2D> triangles, double maxLength = 0.1)
        {
            var result = new List<Triangle2D>();
            var queue = new Queue<Triangle2D>(triangles);

            while (queue.Count > 0)
            {
                var triangle = queue.Dequeue();
                var a = triangle.A;
                var b = triangle.B;
                var c = triangle.C;

                var dist0 = (b - c).Magnitude;
                var dist1 = (a - c).Magnitude;
                var dist2 = (b - a).Magnitude;

                // The comparison is strict, so an edge exactly maxLength long is still split.
                if (dist0 < maxLength && dist1 < maxLength && dist2 < maxLength)
                {
                    result.Add(triangle);
                    continue;
                }

                // When edges tie for longest, only the first matching branch splits, so each
                // area is produced once. The corners are rotated so the halved edge comes second
                // and third, which keeps the orientation.
                if (dist2 >= dist0 && dist2 >= dist1) AddSubTriangles(queue, c, a, b);
                else if (dist1 >= dist2 && dist1 >= dist0) AddSubTriangles(queue, b, c, a);
                else if (dist0 >= dist1 && dist0 >= dist2) AddSubTriangles(queue, a, b, c);
            }

            return result;
        }
        #endregion

        #region Public Methods -> Mesh Creation
        /// <summary>
        /// Readonly fixes only the list reference; the vertex contents can still be changed.
        /// </summary>
        public class Polygon
        {
            public readonly IList<Vector2D> Vertices = new List<Vector2D>();
        }

        /// <summary>
        /// Each public overload forwards to the private worker, with flags choosing which extra
        /// outputs are built; outputs that are not requested come back null.
        /// </summary>
        public static Mesh2D CreateTriangles(Polygon polygon)
        {
            return CreateTriangles(polygon, null);
        }

        public static Mesh2D CreateTriangles(Polygon polygon, IList<Polygon> polygonsToSubtract)
        {
            return CreateTriangles(polygon, polygonsToSubtract, out _, false, out _, false);
        }

        /// <summary>
        /// The clipped mesh covers the intersection of the outline with the subtraction polygons,
        /// meaning the area that the main mesh leaves out.
        /// </summary>
        public static Mesh2D CreateTriangles(Polygon polygon, IList<Polygon> polygonsToSubtract, out Mesh2D clipped)
        {
            return CreateTriangles(polygon, polygonsToSubtract, out _, false, out clipped, true);
        }

        public static Mesh2D CreateTriangles(Polygon polygon, out IList<Polygon> contours)
        {
            return CreateTriangles(polygon, null, out contours, true, out _, false);
        }
        public static Mesh2D CreateTriangles(Polygon polygon, IList<Polygon> polygonsToSubtract, out IList<Polygon> contours)
        {
            return CreateTriangles(polygon, polygonsToSubtract, out contours, true, out _, false);
        }
        /// <summary>
        /// Both clip operations reuse the same integer lists. Simplify runs on the caller's
        /// polygons, so their vertex lists are changed as a side effect.
        /// </summary>
        private static Mesh2D CreateTriangles(Polygon polygon, IList<Polygon> polygonsToSubtract, out IList<Polygon> contours, bool generateContours, out Mesh2D clippedMesh, bool generateClippedMesh)
        {
            // first simplify target polygon
            Simplify(polygon);

            var polygonToClipperList = CreateClipperPolygon(polygon);
            var polygonsToSubtractClipperLists = new List<List<IntPoint>>();
            // A null list means nothing is subtracted, and the difference clip then only
            // normalises the outline.
            if (polygonsToSubtract != null)
            {
                foreach (var polygonToSubtract in polygonsToSubtract)
                {
                    // first simplify subtraction polygons as well
                    Simplify(polygonToSubtract);

                    polygonsToSubtractClipperLists.Add(CreateClipperPolygon(polygonToSubtract));
                }
            }

            // create clipped mesh first because it could be manipulated as well when we create the clipped contours
            if (generateClippedMesh)
            {
                var clippedList = CreateClipperSolutionPolygons(polygonToClipperList, polygonsToSubtractClipperLists, ClipType.ctIntersection)
                    .Select(CreatePolygon)
                    .ToList();
                clippedMesh = CreateTrianglesFromPolygon(clippedList, out _, false);
            }
            else
                clippedMesh = null;

            // The difference may produce several polygons, some of them holes; all of them go to
            // one tessellator, whose non-zero winding rule resolves the holes.
            var clippedContoursList = CreateClipperSolutionPolygons(polygonToClipperList, polygonsToSubtractClipperLists, ClipType.ctDifference)
                .Select(CreatePolygon)
                .ToList();
            return CreateTrianglesFromPolygon(clippedContoursList, out contours, generateContours);
        }

        private static List<IntPoint> CreateClipperPolygon(Polygon polygon)
        {
            var result = new List<IntPoint>();
            foreach (var vec2 in polygon.Vertices)
            {
                var intPoint = new IntPoint(Math.Round(vec2.X * _worldToClipperSpace), Math.Round(vec2.Y * _worldToClipperSpace));
                result.Add(intPoint);
            }
            return result;
        }

        private static List<List<IntPoint>> CreateClipperSolutionPolygons(List<IntPoint> basePolygon, List<List<IntPoint>> clipPolygons, ClipType clipType)
        {
            var clipper = new Clipper.Clipper();
            clipper.AddPath(basePolygon, PolyType.ptSubject, true);
            // AddPaths is called only when there are clip polygons.
            if (clipPolygons.Count > 0)
                clipper.AddPaths(clipPolygons, PolyType.ptClip, true);

            var solutionPolygons = new List<List<IntPoint>>();
            // Non-zero filling is used for subject and clip alike, so overlapping subtraction
            // polygons each remove their area whatever their orientation.
            clipper.Execute(clipType, solutionPolygons, PolyFillType.pftNonZero, PolyFillType.pftNonZero);
            return solutionPolygons;
        }

        /// <summary>
        /// Each point is lifted to z = 0 because the tessellator takes 3D vertices.
        /// </summary>
        private static ContourVertex[] CreateLibTessDotNetPolygon(Polygon polygon)
        {
            var vertices = polygon.Vertices;
            var polyFromSolution = new ContourVertex[vertices.Count];
            for (int i = 0; i < vertices.Count; i++)
            {
                var solVec = vertices[i];
                var vec3 = new Vec3(solVec.X, solVec.Y, 0.0D);
                polyFromSolution[i] = new ContourVertex(vec3);
            }
            return polyFromSolution;
        }

        private static Polygon CreatePolygon(List<IntPoint> clipperPolygon)
        {
            var polygon = new Polygon();
            foreach (var solVec in clipperPolygon)
            {
                // Scaling back leaves every coordinate a multiple of 0.0001.
                Vector2D vec2 = new Vector2D(solVec.X * _clipperToWorldSpace, solVec.Y * _clipperToWorldSpace);
                polygon.Vertices.Add(vec2);
            }
            return polygon;
        }

        /// <summary>
        /// Triangles are requested as polygons of at most three vertices. Each triangle gets three
        /// new mesh vertices with none shared, so the vertex count is three times the triangle
        /// count.
        /// </summary>
        private static Mesh2D CreateTrianglesFromPolygon(List<Polygon> polygons, out IList<Polygon> contours, bool generateContours)
        {
            var tess = GenerateTessellator(polygons);
            tess.Tessellate(LibTessDotNet.WindingRule.NonZero, LibTessDotNet.ElementType.Polygons, 3);
            var mesh = new Mesh2D();

            var vertices = tess.Vertices;
            var elements = tess.Elements;
            int count = tess.ElementCount;

            var vertexCount = 0;
            for (int i = 0; i < count; i++)
            {
                int id = i * 3;

                var polyIndex0 = elements[id];
                var polyIndex1 = elements[id + 1];
                var polyIndex2 = elements[id + 2];

                // An index of -1 marks an unused slot, and any such element is skipped.
                if (polyIndex0 == -1 || polyIndex1 == -1 || polyIndex2 == -1) continue;

                var cv0 = vertices[polyIndex0];
                var cv1 = vertices[polyIndex1];
                var cv2 = vertices[polyIndex2];

                var v0 = new Vector2D(cv0.Position.X, cv0.Position.Y);
                var v1 = new Vector2D(cv1.Position.X, cv1.Position.Y);
                var v2 = new Vector2D(cv2.Position.X, cv2.Position.Y);

                mesh.AddVertex(v0);
                mesh.AddVertex(v1);
                mesh.AddVertex(v2);

                // Indices 0, 2, 1 reverse the tessellator's winding order for each mesh triangle.
                mesh.AddTriangle(vertexCount, vertexCount + 2, vertexCount + 1);

                vertexCount += 3;
            }

            if (generateContours)
            {
                contours = new List<Polygon>();
                // A fresh tessellator is built because the outlines need a second pass with the
                // BoundaryContours element type.
                var tess2 = GenerateTessellator(polygons);

                tess2.Tessellate(LibTessDotNet.WindingRule.NonZero, LibTessDotNet.ElementType.BoundaryContours, 3);

                var cvertices = tess2.Vertices;
                var celements = tess2.Elements;
                int nelements = tess2.ElementCount;

                for (int e = 0; e < nelements; e++)
                {
                    // Each boundary element is a pair of numbers, a start index and a vertex
                    // count, into the vertex array; contours with fewer than three vertices are
                    // dropped.
                    int id = e * 2;
                    int contourStart = celements[id];
                    int contourCount = celements[id + 1];

                    if (contourCount < 3) continue;

                    var poly = new Polygon();
                    for (int i = 0; i < contourCount; i++)
                    {
                        var cv = cvertices[i + contourStart];
                        poly.Vertices.Add(new Vector2D(cv.Position.X, cv.Position.Y));
                    }

                    contours.Add(poly);
                }
            }
            else
                contours = null;

            return mesh;
        }

        private static Tess GenerateTessellator(List<Polygon> polygons)
        {
            var tess = new Tess();
            foreach (var polygon in polygons)
            {
                tess.AddContour(CreateLibTessDotNetPolygon(polygon));
            }
            // This is set before Tessellate runs so that zero-area polygons are left out of the
            // output.
            tess.NoEmptyPolygons = true;

            return tess;
        }
        #endregion
    }
}
