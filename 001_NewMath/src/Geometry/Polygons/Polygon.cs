namespace NewMath.Geometry.Polygons
{
    public class Polygon
    {
        /// <summary>
        /// The turning sense of an outline or of triangles, seen with X to the right and Y up.
        /// </summary>
        public enum PolygonDirection
        {
            Clockwise,
            CountClockwise
        }
    }
}
