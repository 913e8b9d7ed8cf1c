/*
 * Response that adds to BaseResponse a nested result carrying a life cycle string.
 */
namespace UniversalPlantViewerApi.Model.Response
{
    public class EventResponse : BaseResponse
    {
        public Result ResultData;

        #region Internal classes

        public class Result
        {
            public string LifeCycle { get; set; }
        }

        #endregion Internal classes
    }
}
