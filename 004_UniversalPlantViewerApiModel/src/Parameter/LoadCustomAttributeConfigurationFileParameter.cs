/*
 * Data contract carrying a configuration file's content both as raw bytes and as a Base64 string.
 */
using System;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class LoadCustomAttributeConfigurationFileParameter
    {
        [DataMember]
        public byte[] Content;

        [DataMember]
        public string ContentBase64;
    }
}
