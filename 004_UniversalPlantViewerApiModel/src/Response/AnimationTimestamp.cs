/*
 * Event wrapper whose payload holds an AnimationTimestamp, the same type returned by
 * GetAnimationTimestampResponse.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class AnimationTimestampChangedEvent
    {
        public AnimationTimestampChanged AnimationTimestampChanged { get; set; }
    }

    public class AnimationTimestampChanged
    {
        public AnimationTimestamp Timestamp { get; set; }
    }
}
