/*
 * Holds watchdog settings with defaults: version 1, an 800x600 start size, resizing allowed and a
 * minimum GPU memory of 2000, while counts, resolution limits and idle time start at 0. The lists
 * start empty rather than null, so DtoUtils.AsDto can map a fresh instance.
 */
using System.Collections.Generic;
using System.Text;

namespace Signaling.Shared
{
    public class ModelPath
    {
        public string Path { get; set; }
        public int InstanceCount { get; set; }
        /// <summary>
        /// Null leaves the stream limit unset; 0 is a distinct value.
        /// </summary>
        public int? MaximumStreams { get; set; }
    }

    public class ModelSearchPath
    {
        public string Path { get; set; }
        public int? MaximumStreams { get; set; }
    }

    public class WatchdogConfig
    {
        public int ConfigVersion { get; set; } = 1;
        public List<ModelPath> ModelPaths { get; set; } = new List<ModelPath>();
        public List<ModelSearchPath> ModelSearchPaths { get; set; } = new List<ModelSearchPath>();
        public string UPVArguments { get; set; } = string.Empty;
        public List<int> PreferredGpuIndexes { get; set; } = new List<int>();
        public long MinGpuMemory { get; set; } = 2000;
        public int StartWidth { get; set; } = 800;
        public int StartHeight { get; set; } = 600;
        public bool AllowResizing { get; set; } = true;
        public int MaxInstanceCount { get; set; }
        public int ReservedInstanceCount { get; set; }
        public int MaxHorizontalResolution { get; set; }
        public int MaxVerticalResolution { get; set; }
        public int MaxClientIdleTime { get; set; }

        /// <summary>
        /// Three lines covering the scalar settings only; paths and GPU indexes are left out. A
        /// fresh instance starts with "Version:1, MaxInstanceCount:0, ReservedInstanceCount:0;".
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.AppendLine($"Version:{ConfigVersion}, MaxInstanceCount:{MaxInstanceCount}, ReservedInstanceCount:{ReservedInstanceCount};");
            builder.AppendLine($"MinGpuMemory:{MinGpuMemory}, MaxHorizontalResolution:{MaxHorizontalResolution}, MaxVerticalResolution:{MaxVerticalResolution} ");
            builder.AppendLine($"StartWidth:{StartWidth}, StartHeight:{StartHeight}, AllowResizing:{AllowResizing}, UPVArguments:{UPVArguments}, MaxClientIdleTime:{MaxClientIdleTime}");
            return builder.ToString();
        }
    }
}
