/*
 * Animation timestamp result: start, end and current times as strings, plus a flag telling whether
 * the animation is playing.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class GetAnimationTimestampResponse
    {
        public AnimationTimestamp AnimationTimestamp { get; set; }
    }

    public class AnimationTimestamp
    {
        public string Start { get; set; }
        public string End { get; set; }

        public string Current { get; set; }

        public bool IsPlaying { get; set; }
    }
}
