/*
 * Result listing object identifiers as GUIDs.
 */
using System;
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class GetObjects
    {
        public List<Guid> Objects { get; set; }
    }
}
