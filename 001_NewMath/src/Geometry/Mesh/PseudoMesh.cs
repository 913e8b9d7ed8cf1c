using System.Collections.Generic;
using NewMath.Algebra;
using UnityEngine;

namespace NewMath.Geometry.Mesh
{
    /// <summary>
    /// Triangle mesh with one normal per vertex and optional uvs and colours. The lists are handed
    /// out live; uvs and colours are either empty or hold one entry per vertex.
    /// </summary>
    public class PseudoMesh
    {
        private readonly List<Vector3D> _vertices = new List<Vector3D>();
        private readonly List<Vector3D> _normals = new List<Vector3D>();
        private readonly List<Vector2D> _uvs = new List<Vector2D>();
        private readonly List<Color32> _colors = new List<Color32>();
        // Edge-visibility flags, three per triangle added with them; nothing reads them.
        private readonly List<bool> _edgeFlags = new List<bool>();

        public PseudoMesh()
        {
        }

        /// <summary>
        /// The lists are copied; null uvs or colours leave those lists empty.
        /// </summary>
        public PseudoMesh(IList<Vector3D> vertices, IList<int> triangles, IList<Vector3D> normals, IList<Vector2D> uvs = null, IList<Color32> colors = null)
        {
            _vertices.AddRange(vertices);
            Triangles.AddRange(triangles);
            _normals.AddRange(normals);
            if (uvs != null)
                _uvs.AddRange(uvs);
            if (colors != null)
                _colors.AddRange(colors);
        }

        public Vector3D Origin { get; set; }

        /// <summary>
        /// Flat list of vertex indices, three per triangle.
        /// </summary>
        public List<int> Triangles { get; } = new List<int>();

        public bool HasNormals => _normals.Count > 0;

        public bool HasUvs => _uvs.Count > 0;

        /// <summary>
        /// The first vertex colour, or null when the mesh has no colours.
        /// </summary>
        public Color32? Color => _colors.Count > 0 ? _colors[0] : (Color32?)null;

        public void TrianglesAdd(int a, int b, int c)
        {
            Triangles.Add(a);
            Triangles.Add(b);
            Triangles.Add(c);
        }

        public void TrianglesAdd(int a, int b, int c, bool edge0, bool edge1, bool edge2)
        {
            TrianglesAdd(a, b, c);
            _edgeFlags.Add(edge0);
            _edgeFlags.Add(edge1);
            _edgeFlags.Add(edge2);
        }

        /// <summary>
        /// Adds m.Transform(position) and m.Rotate(normal) and no colour: callers add the colours
        /// after the vertices (PseudoMeshSimplifier one after each vertex).
        /// </summary>
        public void VerticesAdd(Vector3D position, Vector3D normal, Matrix4D m)
        {
            _vertices.Add(m.Transform(position));
            _normals.Add(m.Rotate(normal));
        }

        public void VerticesAdd(Vector3D position, Vector3D normal, Color32 color, Matrix4D m)
        {
            _vertices.Add(m.Transform(position));
            _normals.Add(m.Rotate(normal));
            _colors.Add(color);
        }

        /// <summary>
        /// Also adds the uv. A mesh that has colours gets its last colour again, so the colour list
        /// stays one per vertex (UvCalculator adds vertices to coloured meshes).
        /// </summary>
        public void VerticesAdd(Vector3D position, Vector3D normal, Vector2D uv, Matrix4D m)
        {
            VerticesAdd(position, normal, m);
            _uvs.Add(uv);
            if (_colors.Count > 0)
                _colors.Add(_colors[_colors.Count - 1]);
        }

        public void AddColor(Color32 color)
        {
            _colors.Add(color);
        }

        public void AddUv(Vector2D uv)
        {
            _uvs.Add(uv);
        }

        /// <summary>
        /// Replaces the colours with one entry of the given colour per vertex.
        /// </summary>
        public void SetColors(Color32 color)
        {
            _colors.Clear();
            for (int i = 0; i < _vertices.Count; i++)
                _colors.Add(color);
        }

        /// <summary>
        /// invertX false gives the live list; true gives a copy with X negated.
        /// </summary>
        public IList<Vector3D> GetVertices(bool invertX = false) => invertX ? InvertX(_vertices) : _vertices;

        public IList<Vector3D> GetNormals(bool invertX = false) => invertX ? InvertX(_normals) : _normals;

        public IList<Vector2D> GetUvs() => _uvs;

        public IList<Color32> GetColors() => _colors;

        private static List<Vector3D> InvertX(List<Vector3D> list)
        {
            List<Vector3D> result = new List<Vector3D>(list.Count);
            foreach (Vector3D v in list)
                result.Add(new Vector3D(-v.X, v.Y, v.Z));
            return result;
        }

        /// <summary>
        /// Bounds of the vertices, with Y and Z exchanged when swapYWithZ is set; an empty mesh
        /// gives default bounds.
        /// </summary>
        public BoundsD GetBounds(bool swapYWithZ)
        {
            BoundsD bounds = new BoundsD();
            for (int i = 0; i < _vertices.Count; i++)
            {
                Vector3D v = swapYWithZ ? new Vector3D(_vertices[i].X, _vertices[i].Z, _vertices[i].Y) : _vertices[i];
                if (i == 0)
                    bounds = new BoundsD(v, Vector3D.Zero);
                else
                    bounds.Encapsulate(v);
            }

            return bounds;
        }
    }
}
