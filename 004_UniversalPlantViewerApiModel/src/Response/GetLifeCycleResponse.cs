/*
 * Life cycle response extending BaseResponse with a nested result whose state holds three integer
 * stage fields. This nested state has no ModelLoadingStarted member, unlike the separate
 * LifeCycleState class, so that value is not read into this shape.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class GetLifeCycleResponse : BaseResponse
    {
        public Result ResultData;

        #region Internal classes

        public class Result
        {
            public LifeCycleStates LifeCycleState { get; set; }

            #region Internal classes

            public class LifeCycleStates
            {
                public int WaitingForModelSelection { get; set; }

                public int ModelFinishedLoading { get; set; }

                public int CustomAttributesFinishedLoading { get; set; }
            }

            #endregion Internal classes
        }

        #endregion Internal classes
    }
}
