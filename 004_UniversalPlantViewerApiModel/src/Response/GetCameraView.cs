/*
 * Camera view result with a position vector and a rotation vector, wrapped in GetCameraView.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class CameraView
    {
        public Vector3 Position { get; set; }
        public Vector3 Rotation { get; set; }
    }

    public class GetCameraView
    {
        public CameraView CameraView { get; set; }
    }
}
