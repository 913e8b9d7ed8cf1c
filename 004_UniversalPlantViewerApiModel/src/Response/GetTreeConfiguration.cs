/*
 * Result holding the tree configuration as a list of strings.
 */
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class GetTreeConfiguration
    {
        public List<string> TreeConfiguration { get; set; }
    }
}
