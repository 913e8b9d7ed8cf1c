/*
 * Life cycle event naming the stage as a string, together with its source target.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class LifeCycleEvent
    {
        public string LifeCycle { get; set; }
        public ApiTarget Source { get; set; }
    }
}
