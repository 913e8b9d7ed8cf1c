/*
 * Reply decoded from JSON by ApiConsumer; RequestId matches it to a pending GetResult callback,
 * and ErrorCode 408 marks a local timeout.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace UniversalPlantDesignerShared.Api
{
    public class ResultObject
    {
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public long RequestId { get; set; }
        public System.Collections.Generic.Dictionary<string, object> ResultData { get; set; }
    }
}
