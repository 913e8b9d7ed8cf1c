/*
 * Response whose result data is an untyped, string-keyed dictionary of values.
 */
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{

    public class GenericResponse : BaseResponse
    {
        public Dictionary<string, object> ResultData { get; set; }
    }
}
