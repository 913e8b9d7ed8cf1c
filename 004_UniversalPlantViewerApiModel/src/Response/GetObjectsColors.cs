/*
 * Maps each object GUID to two string dictionaries of colors: the current ones and the defaults.
 */
using System;
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class GetObjectsColors
    {
        public Dictionary<Guid, ObjectColors> ObjectsColors { get; set; }
    }

    public class ObjectColors
    {
        public Dictionary<string, string> Current;
        public Dictionary<string, string> Default;
    }
}
