namespace UniversalPlantViewerApi.Model.Response
{
    /// <summary>
    /// Untyped response that carries a RequestId of type int, while BaseResponse uses long.
    /// </summary>
    public class ApiResponse
    {
        /// <summary>
        /// Error codes.
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// Error description that corresponds to the error code above.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Matches ApiCommand.RequestId, which defaults to -1 when it is not set.
        /// </summary>
        public int RequestId { get; set; }
    }

    /// <summary>
    /// Typed response in which ResultData holds the command-specific payload.
    /// </summary>
    public class ApiResponse<T> : ApiResponse
    {
        public T ResultData { get; set; }
    }
}
