/*
 * Maps WatchdogConfig to WatchdogConfigDto and back as extension methods. Each scalar field is
 * copied by name, and both path lists are rebuilt element by element with Select and ToList, so
 * the result holds new lists of the other side's element type. The two methods mirror each other:
 * a field added to one and not the other is silently dropped on a round trip. Select throws
 * ArgumentNullException if ModelPaths or ModelSearchPaths is null on the source.
 */
using System.Linq;
using Signaling.Shared.Data;

namespace Signaling.Shared.Data
{
    public static class DtoUtils
    {
        /// <summary>
        /// Called as config.AsDto(); a null config throws NullReferenceException on the first
        /// property read.
        /// </summary>
        public static WatchdogConfigDto AsDto(this WatchdogConfig config)
        {
            return new WatchdogConfigDto
            {
                ConfigVersion = config.ConfigVersion,
                AllowResizing = config.AllowResizing,
                MaxClientIdleTime = config.MaxClientIdleTime,
                MaxHorizontalResolution = config.MaxHorizontalResolution,
                MaxVerticalResolution = config.MaxVerticalResolution,
                MaxInstanceCount = config.MaxInstanceCount,
                MinGpuMemory = config.MinGpuMemory,
                PreferredGpuIndexes = config.PreferredGpuIndexes,
                ReservedInstanceCount = config.ReservedInstanceCount,
                StartHeight = config.StartHeight,
                StartWidth = config.StartWidth,
                UPVArguments = config.UPVArguments,
                ModelPaths = config.ModelPaths.Select(p => new ModelPathDto
                {
                    Path = p.Path,
                    InstanceCount = p.InstanceCount,
                    MaximumStreams = p.MaximumStreams,
                }).ToList(),
                ModelSearchPaths = config.ModelSearchPaths.Select(p => new ModelSearchPathDto
                {
                    Path = p.Path,
                    MaximumStreams = p.MaximumStreams,
                }).ToList(),
            };
        }

        public static WatchdogConfig AsModel(this WatchdogConfigDto dto)
        {
            // Each ModelPathDto and ModelSearchPathDto becomes a fresh ModelPath or
            // ModelSearchPath, so edits to the returned model's path entries do not reach the
            // DTO's entries.
            return new WatchdogConfig
            {
                ConfigVersion = dto.ConfigVersion,
                AllowResizing = dto.AllowResizing,
                MaxClientIdleTime = dto.MaxClientIdleTime,
                MaxHorizontalResolution = dto.MaxHorizontalResolution,
                MaxVerticalResolution = dto.MaxVerticalResolution,
                MaxInstanceCount = dto.MaxInstanceCount,
                MinGpuMemory = dto.MinGpuMemory,
                PreferredGpuIndexes = dto.PreferredGpuIndexes,
                ReservedInstanceCount = dto.ReservedInstanceCount,
                StartHeight = dto.StartHeight,
                StartWidth = dto.StartWidth,
                UPVArguments = dto.UPVArguments,
                ModelPaths = dto.ModelPaths.Select(p => new ModelPath
                {
                    Path = p.Path,
                    InstanceCount = p.InstanceCount,
                    MaximumStreams = p.MaximumStreams,
                }).ToList(),
                ModelSearchPaths = dto.ModelSearchPaths.Select(p => new ModelSearchPath
                {
                    Path = p.Path,
                    MaximumStreams = p.MaximumStreams,
                }).ToList(),
            };
        }
    }
}
