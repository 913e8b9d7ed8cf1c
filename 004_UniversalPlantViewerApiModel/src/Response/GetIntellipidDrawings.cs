/*
 * Drawings result mapping a string key to drawing info: an identifier and flags for whether the
 * drawing is open and focused.
 */
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.Response
{
    public class IntelliPidDrawingInfo
    {
        public string Identifier { get; set; }
        public bool IsOpen { get; set; }
        public bool IsFocused { get; set; }
    }

    public class GetIntellipidDrawings
    {
        public Dictionary<string, IntelliPidDrawingInfo> GetIntelliPidDrawings { get; set; }
    }
}
