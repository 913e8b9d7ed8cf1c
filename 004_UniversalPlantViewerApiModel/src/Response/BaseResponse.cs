namespace UniversalPlantViewerApi.Model.Response
{
    /// <summary>
    /// Basic response structure
    /// </summary>
    public class BaseResponse
    {
        /// <summary>
        /// id from request to map async responses from UPV on
        /// </summary>
        public long RequestId { get; set; }

        /// <summary>
        /// Error codes.
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// Error description that corresponds to the error code above.
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
