/*
 * Maps each object GUID to its BoundsInfo.
 */
using System;
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class GetObjectsBoundingBox
    {
        public Dictionary<Guid, BoundsInfo> ObjectsBoundingBox { get; set; }
    }
}
