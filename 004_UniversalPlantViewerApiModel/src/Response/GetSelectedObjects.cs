/*
 * Selection result pairing an Intellipid drawing reference with the selected object GUIDs.
 */
using System;
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class GetSelectedObjects
    {
        public Intellipid Intellipid { get; set; }
        public List<Guid> SelectedObjects { get; set; }
    }

}
