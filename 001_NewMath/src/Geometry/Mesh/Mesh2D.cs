using System.Collections.Generic;
using NewMath.Algebra;

namespace NewMath.Geometry.Mesh
{
    /// <summary>
    /// Flat triangle mesh: 2D vertices and a flat list of vertex indices, three per triangle.
    /// </summary>
    public class Mesh2D
    {
        private readonly List<Vector2D> _vertices = new List<Vector2D>();
        private readonly List<int> _triangles = new List<int>();

        public void AddVertex(Vector2D vertex)
        {
            _vertices.Add(vertex);
        }

        public void AddTriangle(int a, int b, int c)
        {
            _triangles.Add(a);
            _triangles.Add(b);
            _triangles.Add(c);
        }

        public IList<int> GetTriangles() => _triangles;

        public IList<Vector2D> GetVertices() => _vertices;
    }
}
