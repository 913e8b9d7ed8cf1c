// Stand-in for the game engine's Bounds type: only the members the libraries call.
namespace UnityEngine
{
    /// <summary>
    /// Axis-aligned box given by its centre and its full size.
    /// </summary>
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }
    }
}
