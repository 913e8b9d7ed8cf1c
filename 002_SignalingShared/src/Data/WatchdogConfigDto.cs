/*
 * Plain settable transfer classes for watchdog settings: explicit model paths with instance
 * counts, folders to search, and limits on GPUs, instances, resolution and client idle time. Both
 * path lists start empty, not null, while PreferredGpuIndexes has no initializer and stays null
 * unless it is set.
 */
using System.Collections.Generic;

namespace Signaling.Shared.Data
{
    public class ModelPathDto
    {
        public string Path { get; set; }
        public int InstanceCount { get; set; }
        /// <summary>
        /// Nullable, so an unset stream limit can be told apart from zero.
        /// </summary>
        public int? MaximumStreams { get; set; }
    }

    public class ModelSearchPathDto
    {
        public string Path { get; set; }
        public int? MaximumStreams { get; set; }
    }

    public class WatchdogConfigDto
    {
        public int ConfigVersion { get; set; }
        public List<ModelPathDto> ModelPaths { get; set; } = new List<ModelPathDto>();
        public List<ModelSearchPathDto> ModelSearchPaths { get; set; } = new List<ModelSearchPathDto>();
        public string UPVArguments { get; set; }
        public List<int> PreferredGpuIndexes { get; set; }
        public long MinGpuMemory { get; set; }
        public int StartWidth { get; set; }
        public int StartHeight { get; set; }
        public bool AllowResizing { get; set; }
        public int MaxInstanceCount { get; set; }
        public int ReservedInstanceCount { get; set; }
        public int MaxHorizontalResolution { get; set; }
        public int MaxVerticalResolution { get; set; }
        public int MaxClientIdleTime { get; set; }
    }
}
