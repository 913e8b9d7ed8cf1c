/*
 * Event for a selection change in an Intellipid drawing, giving the drawing's path and display
 * name plus the selected object GUIDs; Intellipid is also used by GetSelectedObjects.
 */
using System;
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class IntellipidSelectionChangedEvent
    {
        public IntellipidSelectionChanged IntellipidSelectionChanged { get; set; }
    }

    public class IntellipidSelectionChanged
    {
        public Intellipid Intellipid { get; set; }
        public List<Guid> Objects { get; set; }
    }

    public class Intellipid
    {
        public string Path { get; set; }
        public string DisplayName { get; set; }
    }
}
