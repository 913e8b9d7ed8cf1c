/*
 * Response to placing text, returning the four corner positions of the placed text as vectors.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class PlaceTextResponse
    {
        public PlaceText PlaceText { get; set; }
    }

    public class PlaceText
    {
        public Corners Corners { get; set; }
    }

    public class Corners
    {
        public Vector3 BottomLeft;
        public Vector3 BottomRight;
        public Vector3 TopRight;
        public Vector3 TopLeft;
    }

}
