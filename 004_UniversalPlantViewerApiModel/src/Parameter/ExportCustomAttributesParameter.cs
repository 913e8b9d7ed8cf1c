/*
 * Data contract with a single boolean flag for a custom attribute export request.
 */
using System;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class ExportCustomAttributesParameter
    {
        [DataMember]
        public bool ExportAllAttributes;
    }
}
