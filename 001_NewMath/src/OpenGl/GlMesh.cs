/*
 * Holds a mesh as a list of vertices and a list of triangles.
 */
using System.Collections.Generic;

namespace NewMath.OpenGl
{
    /// <summary>
    /// Triangles refer to GlVertex objects directly, not to indices.
    /// </summary>
    public class GlMesh
    {
        public List<GlVertex> Vertices = new List<GlVertex>();
        public List<GlTriangle> Triangles = new List<GlTriangle>();
    }
}
