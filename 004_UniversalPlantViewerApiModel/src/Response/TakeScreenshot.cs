/*
 * Screenshot result holding the image as raw bytes.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class TakeScreenshot
    {
        public byte[] ImageData { get; set; }
    }
}
