/*
 * Life cycle state result with four integer stages, including ModelLoadingStarted, wrapped in
 * GetLifeCycleState.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class LifeCycleState
    {
        public int WaitingForModelSelection { get; set; }
        public int ModelLoadingStarted { get; set; }
        public int ModelFinishedLoading { get; set; }
        public int CustomAttributesFinishedLoading { get; set; }
    }

    public class GetLifeCycleState
    {
        public LifeCycleState LifeCycleState { get; set; }
    }
}
