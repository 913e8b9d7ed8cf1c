/*
 * Data contract carrying a custom attribute change set to import, with a flag for the load screen.
 */
using System;
using System.Runtime.Serialization;
using UniversalPlantViewerApi.Model.CustomAttributes;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class ImportCustomAttributeChangeSetParameter
    {
        [DataMember]
        public ChangeSet ChangeSet;
        /// <summary>
        /// The true default holds for instances created in code.
        /// </summary>
        [DataMember]
        public bool ShowLoadScreen = true;
    }
}
