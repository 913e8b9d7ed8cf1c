/*
 * Model info result: a list of entries, each with a URI and the names of its available attributes
 * and aspects.
 */
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class ModelInfo
    {
        public string URI { get; set; }
        public List<string> AvailableAttributes { get; set; }
        public List<string> AvailableAspects { get; set; }
    }

    public class GetModelInfo
    {
        public List<ModelInfo> ModelInfo { get; set; }
    }
}
