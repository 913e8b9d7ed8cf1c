/*
 * Result shapes for files tree queries: FilesTreeResponse only groups four nested wrappers, which
 * return a list of objects, one object, one container, or the content as a string. A files tree
 * object is a name, a numeric id and a type string. A container object reuses
 * ApiSerializationContainer from the parameter namespace, the same type sent when importing a
 * container.
 */
using System.Collections.Generic;
using UniversalPlantViewerApi.Model.Parameter;

namespace UniversalPlantViewerApi.Model.Response
{
    public class FilesTreeResponse
    {
        public class GetFilesTreeObjects
        {
            public List<FilesTreeObject> FilesTreeObjects { get; set; }
        }

        public class GetFilesTreeObject
        {
            public FilesTreeObject FilesTreeObject { get; set; }
        }

        public class GetFilesTreeContainerObject
        {
            public FilesTreeContainerObject FilesTreeContainerObject { get; set; }
        }

        public class GetFilesTreeContent
        {
            public string FilesTreeContent { get; set; }
        }
    }

    public class FilesTreeObject
    {
        public string Name { get; set; }

        public long Id { get; set; }

        public string Type { get; set; }
    }

    public class FilesTreeContainerObject
    {
        public ApiSerializationContainer Container { get; set; }
    }
}
