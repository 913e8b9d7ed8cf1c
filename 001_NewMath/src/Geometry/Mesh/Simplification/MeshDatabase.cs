/*
 * Holds the working state of a triangle-mesh simplification: one VertexInfo per vertex, a flat
 * triangle index list in which -1 marks an invalid entry, and a deduplicated edge list with a map
 * from each edge to its list position. AddFaceIndexToVertices builds the adjacency. It records the
 * face in each corner's face set, then finds or creates the three edges and stores each edge index
 * in both endpoints' edge sets. Face indices here are offsets of a triangle's first entry in the
 * flat list, as ReplaceFacesOldVertexIndexWithNew and CountFacesAlongEdge read offsets +1 and +2.
 */
using System.Collections.Generic;
using System.Linq;
using NewMath.Algebra;
using UnityEngine;

namespace NewMath.Geometry.Mesh.Simplification
{
    public class MeshDatabase
    {
        /// <summary>
        /// VertexInfo is a struct, so members are updated in place through the array element.
        /// GetVertexInfo returns a copy whose field changes persist only through SetVertex, though
        /// its HashSets are shared references.
        /// </summary>
        private readonly VertexInfo[] _vertexInfos;
        private IList<int> _faces;
        public List<Edge> Edges;
        public Dictionary<Edge, int> EdgeToIndexMap;
        /// <summary>
        /// Next edge index to assign; it stays equal to Edges.Count as long as edges are added only
        /// through GetNewOrExistingEdge.
        /// </summary>
        private int _currentEdgeIndex;

        public int VertexCount => _vertexInfos.Length;
        /// <summary>
        /// Counts the entries that are not -1 and divides by three; for example, 12 entries with 3
        /// set to -1 give 9 / 3 = 3.
        /// </summary>
        public int ValidFaceCount => _faces.Count(x => x != -1) / 3;

        internal MeshDatabase(VertexInfo[] vertexInfos, IList<int> triangles)
        {
            _vertexInfos = vertexInfos;
            _faces = triangles;
            Edges = new List<Edge>();
            EdgeToIndexMap = new Dictionary<Edge, int>();
        }

        public struct VertexInfo
        {
            public Vector3D Vector;
            public Vector2D Uv;
            public Color32 Color;
            public Quality Quad;
            public HashSet<int> AdjacentFaceIndices;
            public HashSet<int> Edges;
            public bool IsDeleted;

            public VertexInfo(Vector3D vector, Vector2D uv, Color32 color)
            {
                Vector = vector;
                Uv = uv;
                Color = color;
                Quad = new Quality();
                AdjacentFaceIndices = new HashSet<int>();
                Edges = new HashSet<int>();
                IsDeleted = false;
            }

            /// <summary>
            /// Cleans the edges by removing deleted edges from the Edges hashSet and returning it.
            /// </summary>
            /// <param name="allEdges">Collection of all edges from the resulting mesh of the MeshDatabase.</param>
            /// <returns>The HashSet of all valid Edges of which this Vertex (VertexInfo) is part of.</returns>
            public HashSet<int> GetValidEdges(List<Edge> allEdges)
            {
                // Removes deleted edges in place, so later reads of Edges through this struct also
                // skip them.
                Edges.RemoveWhere(ind => allEdges[ind].IsDeleted);
                return Edges;
            }

        }

        internal VertexInfo GetVertexInfo(int index)
        {
            return _vertexInfos[index];
        }

        internal void SetVertex(int index, VertexInfo value)
        {
            _vertexInfos[index] = value;
        }

        internal void SetVertexDeleted(int index)
        {
            _vertexInfos[index].IsDeleted = true;
        }

        public void AddFaceIndexToVertices(int a, int b, int c, int faceIndex)
        {
            AddFaceIndexToVertexInfo(faceIndex, a);
            AddFaceIndexToVertexInfo(faceIndex, b);
            AddFaceIndexToVertexInfo(faceIndex, c);

            // Edge stores its endpoints in sorted order, so (a, b) and (b, a) from neighbouring
            // triangles resolve to one shared edge index.
            var edge = GetNewOrExistingEdge(a, b, out var edgeIndex);
            AddEdgeIndexToVertexInfo(edge, edgeIndex);
            
            edge = GetNewOrExistingEdge(a, c, out edgeIndex);
            AddEdgeIndexToVertexInfo(edge, edgeIndex);

            edge = GetNewOrExistingEdge(b, c, out edgeIndex);
            AddEdgeIndexToVertexInfo(edge, edgeIndex);
        }

        private Edge GetNewOrExistingEdge(int a, int b, out int index)
        {
            // On a miss, the new Edge is appended and given the next index, so the map values
            // equal positions in Edges.
            var edge = Edge.GetOrCreateEdge(Edges, EdgeToIndexMap, a, b, out var isNew, out index);

            if (isNew)
            {
                Edges.Add(edge);
                EdgeToIndexMap.Add(edge, _currentEdgeIndex);
                index = _currentEdgeIndex;
                _currentEdgeIndex++;
            }

            return edge;
        }

        private void AddEdgeIndexToVertexInfo(Edge edge, int edgeIndex)
        {
            AddEdgeIndexToVertexInfo(edge.Start, edgeIndex);
            AddEdgeIndexToVertexInfo(edge.End, edgeIndex);
        }

        private void AddEdgeIndexToVertexInfo(int vertexIndex, int edgeIndex)
        {
            
            // The sets are null when the VertexInfo came from default rather than its constructor,
            // so one is created here.
            var edgeIndices = _vertexInfos[vertexIndex].Edges;
            if (edgeIndices == null)
            {
                edgeIndices = new HashSet<int> { edgeIndex };
                _vertexInfos[vertexIndex].Edges = edgeIndices;
                return;
            }

            if (!edgeIndices.Contains(edgeIndex))
            {
                edgeIndices.Add(edgeIndex);
            }
        }

        private void AddFaceIndexToVertexInfo(int faceIndex, int vertexIndex)
        {
            var faceIndices = _vertexInfos[vertexIndex].AdjacentFaceIndices;
            if (faceIndices == null)
            {
                faceIndices = new HashSet<int> { faceIndex };
                _vertexInfos[vertexIndex].AdjacentFaceIndices = faceIndices;
                return;
            }

            if (!faceIndices.Contains(faceIndex))
            {
                faceIndices.Add(faceIndex);
            }
        }

        public void LockAllNeighborEdges(int vertexIndex)
        {
            // Iterates the raw edge set, which may still hold deleted edges unless GetValidEdges
            // has cleaned it.
            foreach (var edgeIndex in _vertexInfos[vertexIndex].Edges)
            {
                Edges[edgeIndex].IsLocked = true;
            }
        }

        public HashSet<int> GetAdjacentFaceIndicesOfVertex(int vertexIndex)
        {
            return _vertexInfos[vertexIndex].AdjacentFaceIndices;
        }

        public IEnumerable<int> GetAllNeighborVertexIndices(int vertexIndex)
        {
            // Yields lazily, so the vertex's edge set is read during enumeration. Each edge gives
            // its other endpoint; for example, edge (3, 7) yields 3 for vertex 7.
            var edgeIndices = _vertexInfos[vertexIndex].Edges;
            foreach (var edgeIndex in edgeIndices)
            {
                if (Edges[edgeIndex].Start != vertexIndex)
                {
                    yield return Edges[edgeIndex].Start;
                }

                if (Edges[edgeIndex].End != vertexIndex)
                {
                    yield return Edges[edgeIndex].End;
                }
            }
        }

        public void ClearUnvalidFacesFromVertex(int vertexIndex)
        {
            // A face counts as invalid when its first entry is -1.
            _vertexInfos[vertexIndex].AdjacentFaceIndices.RemoveWhere(x => _faces[x] == -1);
        }

        public void AddAdjacentFaceToVertex(int vertexIndex, int face)
        {
            _vertexInfos[vertexIndex].AdjacentFaceIndices.Add(face);
        }

        public IList<int> GetFaces => _faces;

        public void ReplaceFacesOldVertexIndexWithNew(int faceIndex, int oldVertex, int newVertex)
        {
            // Only the first corner holding oldVertex is replaced.
            if (_faces[faceIndex] == oldVertex)
            {
                _faces[faceIndex] = newVertex;
            }
            else if (_faces[faceIndex + 1] == oldVertex)
            {
                _faces[faceIndex + 1] = newVertex;
            }
            else if (_faces[faceIndex + 2] == oldVertex)
            {
                _faces[faceIndex + 2] = newVertex;
            }
        }

        public bool IsFaceValid(int faceIndex)
        {
            return _faces[faceIndex] != -1;
        }

        public int CountFacesAlongEdge(int a, int b)
        {
            var count = 0;
            var faceIndices = GetAdjacentFaceIndicesOfVertex(a);
            foreach (var faceIndex in faceIndices)
            {
                // Counts the faces in a's face set that also contain b; an edge shared by two such
                // triangles gives 2, and a border edge gives 1.
                if (_faces[faceIndex] == b || _faces[faceIndex + 1] == b || _faces[faceIndex + 2] == b)
                {
                    count++;
                }
            }

            return count;
        }
    }
}
