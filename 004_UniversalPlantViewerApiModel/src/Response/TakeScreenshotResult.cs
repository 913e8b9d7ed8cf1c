/*
 * Wrapper placing the screenshot under a TakeScreenshot property.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class TakeScreenshotResult
    {
        public TakeScreenshot TakeScreenshot { get; set; }
    }
}
