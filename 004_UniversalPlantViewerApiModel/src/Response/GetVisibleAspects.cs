/*
 * Result holding the visible aspects as a list of names.
 */
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class GetVisibleAspects
    {
        public List<string> VisibleAspects { get; set; }
    }
}
