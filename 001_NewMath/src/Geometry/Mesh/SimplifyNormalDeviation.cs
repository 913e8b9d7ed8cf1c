/*
 * Reduces a LaserScanMesh by collapsing single vertices onto one of their neighbours, preferring
 * regions where normals change little. A per-vertex normal gradient and its mean are computed
 * once. Random sampling then keeps picking a vertex that is still valid, not yet ruled out, well
 * below the mean gradient and surrounded by edges that are each shared by two triangles. Every
 * neighbour is tried as the collapse target: it is scored by the shape of the rewritten triangles
 * and rejected if the angle sum at it changes. The best target's triangles are rewritten in the
 * mesh, and the adjacency lists and validity flags are updated. Flagged vertices and triangles are
 * removed at the end.
 */
using NewMath.Algebra;
using NewMath.Geometry.Triangles;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NewMath.Geometry.Mesh
{
    public class SimplifyNormalDeviation
    {
        /// <summary>
        /// Changes the mesh's vertex and triangle data in place. simplificationPercent is the share
        /// of vertices to keep, and simplificationGrade sets how far below the mean gradient a
        /// vertex must lie before it may be collapsed.
        /// </summary>
        public static void Simplify(ref LaserScanMesh mesh, int simplificationPercent, double simplificationGrade = 2)
        {
            // Example: 1000 vertices at 25 percent gives a goal of 250 valid vertices. At 100
            // percent the goal equals the count, so the loop ends before any collapse.
            var goalCount = (int) (mesh.Vertices.Count * (simplificationPercent / 100.0));

            // All three flag arrays are indexed by the original vertex and triangle positions.
            // isVertexSimplifyable is only ever set to false, so a vertex that fails a test once
            // is never tried again.
            var isVertexValid = new bool[mesh.Vertices.Count];
            var isVertexSimplifyable = new bool[mesh.Vertices.Count];
            var isTriangleValid = new bool[mesh.Triangles.Count];
            var vertexCountValid = mesh.Vertices.Count;

            var bestTriangles = new List<TriangleData>();
            var newConfig = new List<int>();

            LaserScanVertex thisVertex;

            int counter = 0;
            int counterSteadyIterations = 0;
            int lastValidVertices = 0;

            Random rand = new Random();

            for (int i = 0; i < mesh.Vertices.Count; i++)
            {
                isVertexValid[i] = true;
                isVertexSimplifyable[i] = true;
            }

            for (int i = 0; i < mesh.Triangles.Count; i++)
            {
                isTriangleValid[i] = true;
            }

            try
            {
                // The gradients come from the starting normals and Neighbors lists and are not
                // recomputed after collapses.
                var deviation = CalculateNormalDeviation(mesh.Vertices, out var mean);

                // Besides deciding whether to go on, CanSimplifyFurther writes the chosen vertex
                // index into counter.
                while (CanSimplifyFurther(ref counter, rand, isVertexValid, mesh, deviation, mean, vertexCountValid, goalCount, isVertexSimplifyable, simplificationGrade, ref counterSteadyIterations, ref lastValidVertices))
                {
                    thisVertex = mesh.Vertices[counter];
                    // newConfig is reused every round and then serves as the list of the chosen
                    // vertex's neighbour indices.
                    thisVertex.GetNeighborVertexIndices(newConfig, mesh);
                    {
                        // When this succeeds, bestTriangles holds the vertex's own triangle
                        // objects from the mesh, with its index already replaced by
                        // bestVertexIndex.
                        if (BestTrianglesExist(mesh, thisVertex.NeighborTriangleIndices, thisVertex, newConfig, out var bestVertexIndex, bestTriangles, isVertexSimplifyable))
                        {
                            foreach (var bestTriangle in bestTriangles)
                            {
                                // Triangles still valid after the rewrite are registered with the
                                // target vertex and with each neighbour they contain, and those
                                // neighbours are flagged as touched by a simplification.
                                if (bestTriangle.IsValid)
                                {
                                    //get neighborTriangles of vertices at border (have to contain oldIndex) add new triangle
                                    mesh.Vertices[bestVertexIndex].AddNeighborTriangle(bestTriangle);
                                    for (int i = 0; i < newConfig.Count; i++)
                                    {
                                        var vertex = mesh.Vertices[newConfig[i]];
                                        if (bestTriangle.Contains(vertex.Index))
                                        {
                                            vertex.AddNeighborTriangle(bestTriangle);
                                            vertex.AnyNeighborTriangleSimplified = true;
                                        }

                                        mesh.Vertices[bestVertexIndex].AddNeighborTriangle(bestTriangle);
                                    }
                                }
                                else
                                {
                                    // Triangles no longer valid are marked for removal and dropped
                                    // from every neighbour's triangle list.
                                    isTriangleValid[bestTriangle.Index] = false;

                                    foreach (var index in newConfig)
                                    {
                                        mesh.Vertices[index].TryRemoveNeighborTriangleIndex(bestTriangle.Index);
                                    }
                                }
                            }


                            // The collapsed vertex is retired, the count moves one step towards
                            // the goal, and neighbours stop listing it as adjacent.
                            isVertexValid[counter] = false;
                            vertexCountValid--;

                            for (var i = 0; i < newConfig.Count; i++)
                            {
                                mesh.Vertices[newConfig[i]].TryRemoveNeighborVertexIndex(counter);
                            }
                        }
                    }
                }

                // Vertices and triangles are removed only here, after the loop, so the flag arrays
                // and stored indices stay aligned while collapsing.
                mesh.Clean(isTriangleValid, isVertexValid);

                mesh.FixTriangleIndicesToFaceCenterPoint();
            }
            catch (Exception e)
            {
                // Writes the exception details to the console before rethrowing it.
                Console.WriteLine(e.Message + e.StackTrace + e.Source ?? "");
                throw e;
            }
        }

        /// <summary>
        /// Returns false when the goal is reached, after more than 5000 consecutive calls without
        /// progress, or when random sampling finds no candidate. On true, nextIndex holds a vertex
        /// that passed IsSimplifyConditionSatisfied.
        /// </summary>
        private static bool CanSimplifyFurther(ref int nextIndex, Random rand, bool[] isVertexValid, LaserScanMesh mesh, List<double> normalDeviations, double meanDeviation, int validVertexCount, int goalVertexCount, bool[] isVertexAbleToSimplify, double simplificationGrade, ref int counterSteadyIterations, ref int lastValidVertexCount)
        {
            if (validVertexCount == goalVertexCount)
            {
                return false;
            }

            // Together with the next check, this counts calls since the valid count last changed.
            // A change resets the counter to 0 and it is immediately bumped to 1, so each call
            // without a change adds one more.
            if (validVertexCount != lastValidVertexCount)
            {
                lastValidVertexCount = validVertexCount;

                counterSteadyIterations = 0;
            }

            if (validVertexCount == lastValidVertexCount)
            {
                counterSteadyIterations++;
            }

            if (counterSteadyIterations > 5000)
            {
                return false;
            }

            // Number of random draws per call. With 1000 vertices that is up to 500 draws, which
            // may repeat. With a single vertex it is 0, so the method returns false.
            int max = mesh.Vertices.Count / 2;

            for (int i = 0; i != max; i++)
            {
                // Every draw overwrites nextIndex, including ones that then fail. Vertices that
                // fail the condition are marked unsimplifiable as a side effect.
                nextIndex = rand.Next(0, isVertexValid.Length);

                if (isVertexValid[nextIndex] &&
                    isVertexAbleToSimplify[nextIndex] &&
                    IsSimplifyConditionSatisfied(mesh.Triangles, mesh.Vertices, mesh.Vertices[nextIndex], normalDeviations[nextIndex], meanDeviation, isVertexAbleToSimplify, simplificationGrade))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the vertex objects, not indices: the distinct corners of the vertex's triangles
        /// other than itself, in first-seen order. Triangle validity is not checked.
        /// </summary>
        public static List<LaserScanVertex> GetNeighborVertexIndices(LaserScanMesh mesh, LaserScanVertex vertex)
        {
            List<int> triangleIndices = vertex.NeighborTriangleIndices;

            List<TriangleData> triangles = new List<TriangleData>();

            List<LaserScanVertex> vertexNeighbors = new List<LaserScanVertex>();

            List<int> neighborVertexIndices = new List<int>();

            // add all triangles to one list
            for (int i = 0; i < triangleIndices.Count; i++)
            {
                TriangleData t = mesh.Triangles[triangleIndices[i]];

                triangles.Add(t);
            }

            foreach (var t in triangles)
            {
                if (!neighborVertexIndices.Contains(t.A) && t.A != vertex.Index)
                {
                    neighborVertexIndices.Add(t.A);
                }

                if (!neighborVertexIndices.Contains(t.B) && t.B != vertex.Index)
                {
                    neighborVertexIndices.Add(t.B);
                }

                if (!neighborVertexIndices.Contains(t.C) && t.C != vertex.Index)
                {
                    neighborVertexIndices.Add(t.C);
                }
            }
            foreach (var t in neighborVertexIndices)
            {
                vertexNeighbors.Add(mesh.Vertices[t]);

            }

            return vertexNeighbors;
        }

        /// <summary>
        /// Produces the same list as GetNeighborVertexIndices: distinct corners other than the
        /// vertex, in the order they first appear in its triangles.
        /// </summary>
        public static List<LaserScanVertex> GetNeighborVertices(LaserScanMesh mesh, LaserScanVertex vertex)
        {
            List<int> triangleIndices = vertex.NeighborTriangleIndices;

            List<TriangleData> triangles = new List<TriangleData>();

            List<LaserScanVertex> vertexNeighbors = new List<LaserScanVertex>();

            List<int> neighborVertexIndices = new List<int>();

            // add all triangles to one list
            for (int i = 0; i < triangleIndices.Count; i++)
            {
                TriangleData t = mesh.Triangles[triangleIndices[i]];

                triangles.Add(t);
            }

            // add all vertex indices (which are not the vertex itself) to neighborVertexIndices
            foreach (TriangleData triangle in triangles)
            {
                if (!neighborVertexIndices.Contains(triangle.A) && triangle.A != vertex.Index)
                {
                    neighborVertexIndices.Add(triangle.A);
                }

                if (!neighborVertexIndices.Contains(triangle.B) && triangle.B != vertex.Index)
                {
                    neighborVertexIndices.Add(triangle.B);
                }

                if (!neighborVertexIndices.Contains(triangle.C) && triangle.C != vertex.Index)
                {
                    neighborVertexIndices.Add(triangle.C);
                }
            }

            // add all vertices of found indices to the vertexNeighbors list
            foreach (int i in neighborVertexIndices)
            {
                vertexNeighbors.Add(mesh.Vertices[i]);
            }

            return vertexNeighbors;
        }

        /// <summary>
        /// Lazily yields triangles in the order of the index list, so the indices are only read
        /// while the caller enumerates.
        /// </summary>
        public static IEnumerable<TriangleData> GetNeighborTriangles(List<TriangleData> triangles, List<int> neighborTriangleIndices)
        {
            foreach (int i in neighborTriangleIndices)
            {
                yield return triangles[i];
            }
        }

        /// <summary>
        /// Picks the collapse target with BestVertexExist, then rewrites the old vertex's triangles
        /// in the mesh towards it. bestTriangles is used as scratch space by the search, so it is
        /// cleared before the real result is added.
        /// </summary>
        private static bool BestTrianglesExist(LaserScanMesh mesh, List<int> neighborTriangleIndices, LaserScanVertex thisVertex, List<int> neighborVertexIndices, out int bestVertexIndex, List<TriangleData> bestTriangles, bool[] isVertexAbleToSimplify)
        {
            if (BestVertexExist(thisVertex.Index, neighborVertexIndices, neighborTriangleIndices, mesh, bestTriangles, out bestVertexIndex, isVertexAbleToSimplify))
            {
                bestTriangles.Clear();

                for (var i = 0; i < neighborTriangleIndices.Count; i++)
                {
                    // TriangleData is a reference type, since elsewhere it is compared with null.
                    // The swap therefore changes the mesh's own triangle, and that change is the
                    // collapse itself.
                    bestTriangles.Add(SwapOldIndexWithNew(mesh.Triangles[neighborTriangleIndices.ElementAt(i)], thisVertex.Index, bestVertexIndex));
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Scores each candidate on detached copies of the old vertex's triangles with the
        /// candidate index substituted, and returns the candidate with the lowest finite cost, or
        /// -1 and false if none qualifies or the candidate list is empty.
        /// </summary>
        private static bool BestVertexExist(int oldVertexIndex, List<int> candidates, List<int> oldTriangleIndices, LaserScanMesh mesh, List<TriangleData> possibleTriangleSet, out int bestNeighborIndex, bool[] isVertexAbleToSimplify)
        {
            var bestCost = double.PositiveInfinity;
            bestNeighborIndex = -1;
            possibleTriangleSet.Clear();

            foreach (int candidateIndex in candidates)
            {
                SwapOldIndicesWithNew(oldTriangleIndices, oldVertexIndex, candidateIndex, mesh, possibleTriangleSet);

                var cost = GetTriangleSetsQuality(possibleTriangleSet, candidates, mesh, oldVertexIndex, candidateIndex, oldTriangleIndices, isVertexAbleToSimplify);

                // The strict comparison keeps the earlier candidate on equal costs.
                if (!cost.Equals(double.PositiveInfinity) && cost < bestCost)
                {
                    bestNeighborIndex = candidateIndex;
                    bestCost = cost;
                }
            }

            return bestNeighborIndex == -1 ? false : true;
        }

        /// <summary>
        /// The cost is the sum of shape ratios over the valid rewritten triangles, so lower means
        /// better-shaped triangles. Any NaN ratio, or a failed angle check, gives infinity, which
        /// BestVertexExist rejects.
        /// </summary>
        private static double GetTriangleSetsQuality(List<TriangleData> newTriangleSet, List<int> vertexIndices, LaserScanMesh mesh,
             int oldVertexIndex, int newVertexIndex, List<int> oldTriangleIndices, bool[] isVertexAbleToSimplify)
        {
            var shapeQuality = 0.0;

            foreach (var triangle in newTriangleSet)
            {
                if (triangle.IsValid)
                {
                    var triangleShapeQuality = GetTriangleShapeQuality(triangle, vertexIndices, mesh);

                    if (!double.IsNaN(triangleShapeQuality))
                    {
                        shapeQuality += triangleShapeQuality;
                    }


                    else
                    {
                        return double.PositiveInfinity;
                    }
                }
            }

            // A failed angle check for any one candidate marks the old vertex unsimplifiable for
            // later rounds, even if another candidate is chosen this time.
            if (!IsNewVertexEdgeAngleCriterionFulfilled(oldTriangleIndices, newVertexIndex, newTriangleSet, mesh))
            {
                isVertexAbleToSimplify[oldVertexIndex] = false;
                return double.PositiveInfinity;
            }

            return shapeQuality;
        }

        /// <summary>
        /// Compares the angle sum at the target vertex over the old triangles (read from the mesh)
        /// and over the rewritten copies. Example: 3.000 against 3.005 passes, 3.000 against 3.020
        /// fails the 0.01 tolerance.
        /// </summary>
        private static bool IsNewVertexEdgeAngleCriterionFulfilled(List<int> oldTriangles, int newVertex, List<TriangleData> newTriangles, LaserScanMesh mesh)
        {
            var oldEdgeAngle = GetEdgeAngleSumAtVertex(newVertex, oldTriangles, mesh);
            var newEdgeAngle = GetEdgeAngleSumAtVertex(newVertex, newTriangles, mesh);

            return Math.Abs(newEdgeAngle - oldEdgeAngle) < 0.01;
        }

        /// <summary>
        /// This overload works on triangle objects and skips invalid ones, along with any triangle
        /// that does not contain the vertex.
        /// </summary>
        private static double GetEdgeAngleSumAtVertex(int vertex, List<TriangleData> triangles, LaserScanMesh mesh)
        {
            var angleSum = 0.0;

            foreach (var triangle in triangles)
            {
                if (!triangle.IsValid ||!triangle.Contains(vertex))
                {
                    continue;
                }

                angleSum += triangle.GetEdgeAngle(vertex, mesh);
            }

            return angleSum;
        }

        /// <summary>
        /// This overload looks up triangles by index in the mesh and does not check IsValid.
        /// </summary>
        private static double GetEdgeAngleSumAtVertex(int vertex, List<int> triangleIndices, LaserScanMesh mesh)
        {
            var angleSum = 0.0;

            foreach (var triangleIndex in triangleIndices)
            {
                if (!mesh.Triangles[triangleIndex].Contains(vertex))
                {
                    continue;
                }

                angleSum += mesh.Triangles[triangleIndex].GetEdgeAngle(vertex, mesh);
            }

            return angleSum;
        }

        /// <summary>
        /// Returns circumradius divided by the shortest edge. An equilateral triangle gives about
        /// 0.577 and a right isosceles triangle with legs 1 gives about 0.707; slivers grow large.
        /// A zero-length edge returns infinity.
        /// </summary>
        private static double GetTriangleShapeQuality(TriangleData triangle, List<int> vertexIndices, LaserScanMesh mesh)
        {
            if (!triangle.IsValid)
            {
                return double.PositiveInfinity;
            }

            // Each corner is looked up through vertexIndices, which holds the neighbours of the
            // collapsed vertex; a corner found there maps to its own index.
            Vector3D vertexA = mesh.Vertices[vertexIndices.FirstOrDefault(x => x == triangle.A)].Position;
            Vector3D vertexB = mesh.Vertices[vertexIndices.FirstOrDefault(x => x == triangle.B)].Position;
            Vector3D vertexC = mesh.Vertices[vertexIndices.FirstOrDefault(x => x == triangle.C)].Position;

            double minDist = double.PositiveInfinity;

            double edgeAB = vertexA.DistanceTo(vertexB);

            if (edgeAB < minDist)
            {
                minDist = edgeAB;
            }

            double edgeAC = vertexA.DistanceTo(vertexC);

            if (edgeAC < minDist)
            {
                minDist = edgeAC;
            }

            double edgeBC = vertexB.DistanceTo(vertexC);

            if (edgeBC < minDist)
            {
                minDist = edgeBC;
            }

            //if there is no distance between two vertices then return infinity because the triangle is garbage
            if (minDist == 0)
            {
                return double.PositiveInfinity;
            }

            // return the ratio between the smallest edge and the radius of the outer bounding circle
            return CircumscribedCircleRadius(edgeBC, edgeAC, edgeAB) / minDist;
        }

        /// <summary>
        /// Law of sines: R = a / (2 sin A). Example with edges 5, 4, 3: A is 90 degrees, so R = 5 /
        /// 2 = 2.5.
        /// </summary>
        private static double CircumscribedCircleRadius(double edgeA, double edgeB, double edgeC)
        {
            var angleA = LawOfCosAngleofA(edgeA, edgeB, edgeC);
            var div = 2 * Math.Sin(angleA);

            // A sine of zero means the three points are collinear, so no finite circle exists.
            if (div == 0)
            {
                return double.PositiveInfinity;
            }

            return edgeA / div;
        }

        /// <summary>
        /// Angle opposite side a, in radians, by the law of cosines. If rounding pushes the cosine
        /// outside [-1, 1], Acos returns NaN, which GetTriangleSetsQuality turns into infinity.
        /// </summary>
        private static double LawOfCosAngleofA(double a, double b, double c)
        {
            return Math.Acos((-Math.Pow(a, 2) + Math.Pow(b, 2) + Math.Pow(c, 2)) / (2 * c * b));
        }

        /// <summary>
        /// Changes the given triangle itself and returns that same object.
        /// </summary>
        private static TriangleData SwapOldIndexWithNew(TriangleData triangle, int oldIndex, int newIndex)
        {
            if (triangle.A == oldIndex)
            {
                triangle.A = newIndex;
            }

            if (triangle.B == oldIndex)
            {
                triangle.B = newIndex;
            }

            if (triangle.C == oldIndex)
            {
                triangle.C = newIndex;
            }

            return triangle;
        }
        /// <summary>
        /// Leaves the input untouched and returns a changed copy, so candidates can be scored
        /// without altering the mesh.
        /// </summary>
        private static TriangleData SwapOldIndexWithNewHardCopy(TriangleData triangle, int oldIndex, int newIndex)
        {
            var copied = new TriangleData(triangle);

            if (triangle.A == oldIndex)
            {
                copied.A = newIndex;
            }

            if (triangle.B == oldIndex)
            {
                copied.B = newIndex;
            }

            if (triangle.C == oldIndex)
            {
                copied.C = newIndex;
            }

            return copied;
        }

        //swaps every index that has the old vertex index with the new vertex index.
        private static void SwapOldIndicesWithNew(IList<int> neighborTriangleIndices, int oldIndex, int newIndex, LaserScanMesh mesh, List<TriangleData> ret)
        {
            // ret is cleared first and filled in step with the index list, so ret[i] is the
            // rewritten copy of neighborTriangleIndices[i].
            ret.Clear();

            for (var i = 0; i < neighborTriangleIndices.Count; i++)
            {
                ret.Add(SwapOldIndexWithNewHardCopy(mesh.Triangles[neighborTriangleIndices[i]], oldIndex, newIndex));
            }
        }

        /// <summary>
        /// A vertex qualifies only if its gradient times the grade is at most the mean, and it is
        /// an inner vertex. Example: with grade 2 and mean 0.4, the gradient must be at most 0.2.
        /// </summary>
        private static bool IsSimplifyConditionSatisfied(List<TriangleData> triangles, List<LaserScanVertex> vertices, LaserScanVertex thisVertex, double thisDeviation, double mean, bool[] isVertexAbleToSimplify, double simplificationGrade)
        {
            //checks gradient descent and edge angle constraints.
            if (!(thisDeviation * simplificationGrade <= mean))
            {
                // Failures are recorded permanently, so later sampling skips this vertex without
                // recomputing.
                isVertexAbleToSimplify[thisVertex.Index] = false;
                return false;
            }

            if (!IsVertexInner(triangles, vertices, thisVertex.Index))
            {
                isVertexAbleToSimplify[thisVertex.Index] = false;
                return false;
            }

            return true;
        }

        /// <summary>
        /// For each vertex, averages over its Neighbors the distance between the two normals
        /// divided by the squared distance between the positions. Example: normals 0.1 apart at
        /// distance 0.5 give 0.1 / 0.25 = 0.4.
        /// </summary>
        public static List<double> CalculateNormalDeviation(List<LaserScanVertex> laserScanVertices, out double gradientMean)
        {
            var normalDeviation = new List<double>(laserScanVertices.Count);
            normalDeviation.AddRange(Enumerable.Repeat(0.0, laserScanVertices.Count));

            var deviation = 0.0;
            var deviationSum = 0.0;

            for (int i = 0; i < laserScanVertices.Count; ++i)
            {
                var currentVertex = laserScanVertices[i];
                deviation = 0.0;

                for (var j = 0; j < currentVertex.Neighbors.Count; j++)
                {
                    var nVertex = laserScanVertices[currentVertex.Neighbors[j]];
                    var dist = currentVertex.Position.DistanceTo(nVertex.Position);
                    var normalGradient = currentVertex.Normal.DistanceTo(nVertex.Normal) / (dist * dist); // divided by distance between points
                    deviation += normalGradient;
                }

                // A vertex with no neighbours keeps a gradient of zero.
                if (currentVertex.Neighbors.Count > 0)
                {
                    deviation /= currentVertex.Neighbors.Count;
                }

                normalDeviation[i] = deviation;
                deviationSum += deviation;
            }

            // The mean is taken over every vertex, including those left at zero because they have
            // no neighbours.
            gradientMean = deviationSum / laserScanVertices.Count;

            return normalDeviation;
        }

        /// <summary>
        /// True when some valid triangle contains both indices; identical indices are never an
        /// edge.
        /// </summary>
        private static bool IsEdgeValid(IList<TriangleData> triangles, int first, int second)
        {
            if (first == second)
            {
                return false;
            }

            foreach (TriangleData triangle in triangles)
            {

                if (!triangle.IsValid)
                {
                    continue;
                }

                if (triangle.Contains(first) && triangle.Contains(second))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// An edge is inner only when exactly two valid triangles share it. A count of one marks a
        /// hole border, and zero or more than two also give false.
        /// </summary>
        private static bool IsEdgeInner(List<TriangleData> triangles, List<LaserScanVertex> vertices, int first, int second)
        {
            int n = GetEdgesNeighboringTriangleCount(triangles, vertices, first, second);

            if (n == 1)
            {
                return false; // hole
            }

            if (n == 2)
            {
                return true;
            }

            return false; // garbage: more than two faces
        }

        /// <summary>
        /// Searches the triangles around firstVertex for the first one, other than the given
        /// triangle, that also contains secondVertex. Returns null if there is none. Validity is
        /// not checked.
        /// </summary>
        public static TriangleData GetEdgeNeighbor(List<TriangleData> triangles, List<LaserScanVertex> vertices, int firstVertex, int secondVertex, TriangleData triangle)
        {
            var triangleSet = vertices[firstVertex].GetNeighborTriangles(triangles);

            foreach (var t in triangleSet)
            {
                if (t.Equals(triangle))
                {
                    continue;
                }

                if (t.A == secondVertex)
                {
                    return t;
                }

                if (t.B == secondVertex)
                {
                    return t;
                }

                if (t.C == secondVertex)
                {
                    return t;
                }
            }

            return null;
        }

        public static bool HasEdgeNeighbor(List<TriangleData> triangles, List<LaserScanVertex> vertices, int first, int second, TriangleData triangle)
        {
            if (GetEdgeNeighbor(triangles, vertices,  first, second, triangle) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Requires at least three triangles around the vertex and an inner edge to every entry of
        /// its Neighbors list. Boundary vertices are therefore never collapsed.
        /// </summary>
        public static bool IsVertexInner(List<TriangleData> triangles, List<LaserScanVertex> vertices, int vertexIndex)
        {
            // three triangles are minimum to form a somewhat closed face (instead of a hole)
            if (vertices[vertexIndex].NeighborTriangleIndices.Count < 3)
            {
                return false;
            }

            foreach (int neighborIndex in vertices[vertexIndex].Neighbors)
            {
                if (!IsEdgeInner(triangles, vertices, vertexIndex, neighborIndex))
                {
                    return false; // if one of the edges is not containd in two triangles return false
                }
            }

            return true;
        }

        /// <summary>
        /// Union of the triangle indices around the three corners, without duplicates. It includes
        /// the triangle itself and triangles that share only a corner.
        /// </summary>
        public static List<int> GetFaceNeighbors(int triangleIndex, List<TriangleData> triangles, List<LaserScanVertex> vertices)
        {
            var ret = new List<int>();
            var vertexA = triangles[triangleIndex].A;
            var vertexB = triangles[triangleIndex].B;
            var vertexC = triangles[triangleIndex].C;

            foreach (var ncId in vertices[vertexA].NeighborTriangleIndices)
            {
                if (!ret.Contains(ncId))
                {
                    ret.Add(ncId);
                }
            }

            foreach (var ncId in vertices[vertexB].NeighborTriangleIndices)
            {
                if (!ret.Contains(ncId))
                {
                    ret.Add(ncId);
                }
            }

            foreach (var ncId in vertices[vertexC].NeighborTriangleIndices)
            {
                if (!ret.Contains(ncId))
                {
                    ret.Add(ncId);
                }
            }
  
            return ret;
        }

        /// <summary>
        /// Returns three entries, for edges AB, AC and BC in that order; an entry is null where the
        /// edge has no other triangle.
        /// </summary>
        public List<TriangleData> GetFaceEdgeNeighbors(List<LaserScanVertex> vertices, List<TriangleData> triangles, int triangleIndex)
        {
            var ret = new List<TriangleData>();
            var vertexA = triangles[triangleIndex].A;
            var vertexB = triangles[triangleIndex].B;
            var vertexC = triangles[triangleIndex].C;

            ret.Add(GetEdgeNeighbor(triangles, vertices, vertexA, vertexB, triangles[triangleIndex]));
            ret.Add(GetEdgeNeighbor(triangles, vertices, vertexA, vertexC, triangles[triangleIndex]));
            ret.Add(GetEdgeNeighbor(triangles, vertices, vertexB, vertexC, triangles[triangleIndex]));

            return ret;
        }

        /// <summary>
        /// Counts the valid triangles around first that also contain second, so an inner edge gives
        /// 2. A vertex with a null or empty triangle list gives 0.
        /// </summary>
        public static int GetEdgesNeighboringTriangleCount(List<TriangleData> triangles, List<LaserScanVertex> vertices, int first, int second)
        {

            if (vertices[first].NeighborTriangleIndices == null || vertices[first].NeighborTriangleIndices.Count == 0)
            {
                return 0;
            }
            
            var triangleSet = vertices[first].GetNeighborTriangles(triangles);

            var i = 0;

            foreach (var t in triangleSet)
            {
                if (!t.IsValid)
                {
                    continue;
                }

                // The continue statements make sure a triangle is counted at most once, even if
                // second appears at more than one corner.
                if (t.A == second)
                {
                    ++i;
                    continue;
                }

                if (t.B == second)
                {
                    ++i;
                    continue;
                }

                if (t.C == second)
                {
                    ++i;
                }
            }

            return i;
        }
    }
}
