/*
 * Data contract for importing a container into a files tree, holding it both as a typed container
 * and as a JSON string, plus parent and target ids.
 */
using System;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class FilesTreeImportContainerParameter
    {
        [DataMember]
        public ApiSerializationContainer Container;

        [DataMember]
        public string ContainerJson;

        [DataMember]
        public long ParentId;

        [DataMember]
        public long TargetId;
    }
}
