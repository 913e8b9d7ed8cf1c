using NewMath.Algebra;

namespace NewMath.OpenGl
{
    /// <summary>
    /// Mesh vertex; Index is its position in the mesh's vertex list.
    /// </summary>
    public class GlVertex
    {
        public Vector3D Position;
        public Vector3D Normal;
        public int Index;
    }
}
