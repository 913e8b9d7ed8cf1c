/*
 * Result of a custom attribute export, wrapping the exported change set lines in a nested Changes
 * list.
 */
using System.Collections.Generic;
using UniversalPlantViewerApi.Model.CustomAttributes;

namespace UniversalPlantViewerApi.Model.Response
{
    public class ExportCustomAttributesResult
    {
        public ExportCustomAttributes ExportCustomAttributes { get; set; }
    }

    public class ExportCustomAttributes
    {
        public List<ChangeSetLine> Changes { get; set; }
    }
}
