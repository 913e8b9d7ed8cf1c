/*
 * Integer tags for traced segments: Corner is 1, CurveTo is 2.
 */
namespace NewMath.Geometry.Polygons.Tracer
{
    public static class CurveTag
    {
        public static int Corner = 1;
        public static int CurveTo = 2;
    }
}
