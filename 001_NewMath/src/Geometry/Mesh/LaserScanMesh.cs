using System.Collections.Generic;
using NewMath.Algebra;
using NewMath.Geometry.Triangles;

namespace NewMath.Geometry.Mesh
{
    /// <summary>
    /// Scan mesh with neighbour lists per vertex. A triangle's Index is its position in Triangles,
    /// a vertex's Index its position in Vertices.
    /// </summary>
    public class LaserScanMesh
    {
        public List<LaserScanVertex> Vertices = new List<LaserScanVertex>();
        public List<TriangleData> Triangles = new List<TriangleData>();

        /// <summary>
        /// triangles is a flat list of vertex indices, three per triangle; normals holds one entry
        /// per vertex.
        /// </summary>
        public LaserScanMesh(IList<Vector3D> vertices, IList<int> triangles, IList<Vector3D> normals)
        {
            for (int i = 0; i < vertices.Count; i++)
                Vertices.Add(new LaserScanVertex { Index = i, Position = vertices[i], Normal = normals[i] });

            for (int i = 0; i + 2 < triangles.Count; i += 3)
            {
                TriangleData triangle = new TriangleData(triangles[i], triangles[i + 1], triangles[i + 2], Triangles.Count);
                Triangles.Add(triangle);
                int[] corners = { triangle.A, triangle.B, triangle.C };
                foreach (int corner in corners)
                {
                    LaserScanVertex vertex = Vertices[corner];
                    vertex.AddNeighborTriangle(triangle);
                    foreach (int other in corners)
                    {
                        if (other != corner && !vertex.Neighbors.Contains(other))
                            vertex.Neighbors.Add(other);
                    }
                }
            }
        }

        public IList<Vector3D> GetRawVertices()
        {
            List<Vector3D> result = new List<Vector3D>(Vertices.Count);
            foreach (LaserScanVertex vertex in Vertices)
                result.Add(vertex.Position);
            return result;
        }

        public IList<int> GetRawTriangleIndices()
        {
            List<int> result = new List<int>(Triangles.Count * 3);
            foreach (TriangleData triangle in Triangles)
            {
                result.Add(triangle.A);
                result.Add(triangle.B);
                result.Add(triangle.C);
            }
            return result;
        }

        /// <summary>
        /// Drops the triangles and vertices flagged false and renumbers the rest: triangle corners,
        /// vertex and triangle Index, Neighbors and NeighborTriangleIndices. Links to dropped
        /// entries go.
        /// </summary>
        public void Clean(bool[] isTriangleValid, bool[] isVertexValid)
        {
            int[] newVertexIndex = Renumber(isVertexValid);
            int[] newTriangleIndex = Renumber(isTriangleValid);

            List<TriangleData> triangles = new List<TriangleData>();
            foreach (TriangleData triangle in Triangles)
            {
                if (newTriangleIndex[triangle.Index] < 0)
                    continue;
                triangle.Index = newTriangleIndex[triangle.Index];
                triangle.A = newVertexIndex[triangle.A];
                triangle.B = newVertexIndex[triangle.B];
                triangle.C = newVertexIndex[triangle.C];
                triangles.Add(triangle);
            }

            List<LaserScanVertex> vertices = new List<LaserScanVertex>();
            foreach (LaserScanVertex vertex in Vertices)
            {
                if (newVertexIndex[vertex.Index] < 0)
                    continue;
                vertex.Index = newVertexIndex[vertex.Index];
                vertex.Neighbors = Remap(vertex.Neighbors, newVertexIndex);
                vertex.NeighborTriangleIndices = Remap(vertex.NeighborTriangleIndices, newTriangleIndex);
                vertices.Add(vertex);
            }

            Triangles = triangles;
            Vertices = vertices;
        }

        private static int[] Renumber(bool[] isValid)
        {
            int[] result = new int[isValid.Length];
            int next = 0;
            for (int i = 0; i < isValid.Length; i++)
                result[i] = isValid[i] ? next++ : -1;
            return result;
        }

        private static List<int> Remap(List<int> indices, int[] newIndex)
        {
            List<int> result = new List<int>();
            foreach (int i in indices)
            {
                if (newIndex[i] >= 0)
                    result.Add(newIndex[i]);
            }
            return result;
        }

        /// <summary>
        /// Winds every triangle so that its normal, (B - A) x (C - A), points towards the centre of
        /// the vertices, where the scanner stood; a triangle seen edge-on stays as it is.
        /// </summary>
        public void FixTriangleIndicesToFaceCenterPoint()
        {
            Vector3D center = Helper.GetCoG(GetRawVertices());
            foreach (TriangleData triangle in Triangles)
            {
                Vector3D a = Vertices[triangle.A].Position;
                Vector3D normal = (Vertices[triangle.B].Position - a) * (Vertices[triangle.C].Position - a);
                if (Vector3D.Dot(normal, center - a) < 0)
                {
                    int b = triangle.B;
                    triangle.B = triangle.C;
                    triangle.C = b;
                }
            }
        }
    }
}
