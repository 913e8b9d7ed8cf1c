/*
 * A triangle given by references to its three GlVertex corners.
 */
namespace NewMath.OpenGl
{
    public class GlTriangle
    {
        public GlVertex A;
        public GlVertex B;
        public GlVertex C;
    }
}
