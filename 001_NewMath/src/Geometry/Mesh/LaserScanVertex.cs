using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Triangles;

namespace NewMath.Geometry.Mesh
{
    /// <summary>
    /// Vertex of a LaserScanMesh: Neighbors holds the indices of the vertices it shares an edge
    /// with, NeighborTriangleIndices the indices of the triangles it is a corner of.
    /// </summary>
    public class LaserScanVertex
    {
        public int Index;
        public Vector3D Position;
        public Vector3D Normal;
        public List<int> Neighbors = new List<int>();
        public List<int> NeighborTriangleIndices = new List<int>();
        public bool AnyNeighborTriangleSimplified;

        /// <summary>
        /// Fills result with the distinct corners of this vertex's triangles, except itself.
        /// </summary>
        public void GetNeighborVertexIndices(List<int> result, LaserScanMesh mesh)
        {
            result.Clear();
            foreach (TriangleData triangle in GetNeighborTriangles(mesh.Triangles))
            {
                foreach (int corner in new[] { triangle.A, triangle.B, triangle.C })
                {
                    if (corner != Index && !result.Contains(corner))
                        result.Add(corner);
                }
            }
        }

        public IEnumerable<TriangleData> GetNeighborTriangles(List<TriangleData> triangles)
        {
            foreach (int i in NeighborTriangleIndices)
                yield return triangles[i];
        }

        public void AddNeighborTriangle(TriangleData triangle)
        {
            if (!NeighborTriangleIndices.Contains(triangle.Index))
                NeighborTriangleIndices.Add(triangle.Index);
        }

        public bool TryRemoveNeighborTriangleIndex(int triangleIndex) => NeighborTriangleIndices.Remove(triangleIndex);

        public bool TryRemoveNeighborVertexIndex(int vertexIndex) => Neighbors.Remove(vertexIndex);
    }
}
