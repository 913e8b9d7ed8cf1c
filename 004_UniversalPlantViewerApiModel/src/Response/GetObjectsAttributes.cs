/*
 * Maps each object GUID to its attribute names and string values.
 */
using System;
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class GetObjectsAttributes
    {
        public Dictionary<Guid, Dictionary<string, string>> ObjectsAttributes { get; set; }
    }
}
