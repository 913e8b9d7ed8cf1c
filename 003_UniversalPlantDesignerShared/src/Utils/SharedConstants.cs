/*
 * Mesh limits and separator characters shared across the project.
 */
namespace UniversalPlantDesignerShared.Utils
{
    public static class SharedConstants
    {
        /// <summary>
        /// 65000 stays below 65536, the number of vertices a 16-bit index can address.
        /// </summary>
        public const int MaxVerticesPerMesh = 65000;
        public const int LodCount = 6;
        public const char QuerySeparator = '&';
        public const char QueryKeyValueSeparator = '=';
        public const char DocumentQuerySeparator = '?';
        public const char DocumentSaveQuerySeparator = '|';
    }
}
