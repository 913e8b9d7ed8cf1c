/*
 * Selection change event whose payload lists the GUIDs of the selected objects.
 */
using System;
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class SelectionChanged
    {
        public List<Guid> Objects { get; set; }
    }
    public class SelectionChangedEvent
    {
        public SelectionChanged SelectionChanged { get; set; }
    }
}
