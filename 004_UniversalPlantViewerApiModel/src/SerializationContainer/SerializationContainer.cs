/*
 * Plain classes describing packages and views. A Package holds a name and a list of conditions,
 * and ToInternal turns it into a container keyed by that name. Conditions form a tree through
 * SubConditions, each carrying a type, untyped parameters and a consolidation mode.
 * PackageConstants maps the enums to display strings, and View gathers optional camera, clipping,
 * cutout, aspect, highlight and day-night settings.
 */
using System;
using System.Collections.Generic;

namespace UniversalPlantViewerApi.Model.SerializationContainer
{
    public class Package
    {
        public string Name;

        public List<PackageCondition> Conditions;

        /// <summary>
        /// Builds a container with exactly one entry, keyed by Name under ordinal comparison, whose
        /// Conditions is the same list instance rather than a copy. A null Name throws, since the
        /// dictionary initializer's Add rejects null keys.
        /// </summary>
        public PackageContainerInternal ToInternal()
        {
            return new PackageContainerInternal
            {
                Packages = new Dictionary<string, PackageInternal>(StringComparer.Ordinal)
                {
                    {
                        Name, new PackageInternal {
                            Conditions = Conditions
                        }
                    }
                }
            };
        }

    }

    public class PackageContainerInternal
    {
        public Dictionary<string, PackageInternal> Packages;
    }

    public class PackageInternal
    {
        public List<PackageCondition> Conditions;
    }

    public class PackageCondition
    {
        public PackageConditionTypes Type;
        /// <summary>
        /// Initialized empty, so a new condition has no children rather than a null list.
        /// </summary>
        public List<PackageCondition> SubConditions = new List<PackageCondition>();

        /// <summary>
        /// Held as object, so element types are not checked here.
        /// </summary>
        public object[] Parameters;
        public ConsolidationMode Consolidation;
    }

    public static class PackageConstants
    {
        /// <summary>
        /// Looks the mode up in ConsolidationModeMapping. Or gives "Or"; Base is mapped and gives
        /// null; an unmapped value such as (ConsolidationMode)7 gives an empty string.
        /// </summary>
        public static string ConsolidationModeToString(ConsolidationMode mode)
        {
            if (!ConsolidationModeMapping.TryGetValue(mode, out string result))
            {
                return string.Empty;
            }
            return result;
        }


        /// <summary>
        /// Unlike ConsolidationModeMapping this field is not readonly; the negated modes map to
        /// text with a space, for example NotIncludes to "Not Includes".
        /// </summary>
        public static Dictionary<VolumeConditionMode, string> VolumeConditionModeMapping = new Dictionary<VolumeConditionMode, string> {
            { VolumeConditionMode.Includes, "Includes" },
            { VolumeConditionMode.NotIncludes, "Not Includes"},
            { VolumeConditionMode.Overlaps, "Overlaps"},
            { VolumeConditionMode.NotOverlaps, "Not Overlaps"}
        };

        /// <summary>
        /// Maps comparisons to operator text: Equals to ==, NotEquals to !=, and the two Like forms
        /// to words.
        /// </summary>
        public static Dictionary<AttributeConditionComparison, string> AttributeConditionComparisonMapping = new Dictionary<AttributeConditionComparison, string> {
            { AttributeConditionComparison.Equals, "==" },
            { AttributeConditionComparison.NotEquals, "!=" },
            { AttributeConditionComparison.NotLike, "Not Like" },
            { AttributeConditionComparison.Like, "Like" },
        };

        /// <summary>
        /// Because Base maps to null, callers of ConsolidationModeToString must expect null as well
        /// as an empty string.
        /// </summary>
        public static readonly Dictionary<ConsolidationMode, string> ConsolidationModeMapping = new Dictionary<ConsolidationMode, string> {
            { ConsolidationMode.And, "And" },
            { ConsolidationMode.AndNot, "And Not" },
            { ConsolidationMode.Base, null },
            { ConsolidationMode.Or, "Or"},
        };
    }

    /// <summary>
    /// Every setting is nullable or a reference type, so a view can leave any part unset.
    /// </summary>
    public class View
    {
        public string Name;

        public Bounds? VolumeClippingBounds;
        public bool? VolumeClippingActive;

        public Vector3? CutoutPosition;
        public bool? CutoutActive;

        public Vector3? CameraPosition;
        public Vector3? CameraTarget;
        public Quaternion? CameraRotation;
        public string CameraMode;
        public double? CameraOrthographicSize;

        public System.Collections.Generic.IList<string> ActiveAspects;

        public bool? HighlightEnabled;
        public List<Guid> HighlightedElements;

        public double? DayNightCycleTimeMultiplier;
        public DateTime? DayNightCycleStartTime;
    }

	/// <summary>
	/// Values are explicit, and Base is zero, so a new PackageCondition starts with Base
	/// consolidation.
	/// </summary>
	public enum ConsolidationMode
	{
		Base = 0,
		AndNot = 1,
		Or = 2,
		And = 3
	}

	/// <summary>
	/// Equals is zero, the default; Like and NotLike follow as 2 and 3.
	/// </summary>
	public enum AttributeConditionComparison
	{
		Equals = 0,
		NotEquals = 1,
		Like = 2,
		NotLike = 3
	}
        
	/// <summary>
	/// None is zero, the default Type of a new PackageCondition.
	/// </summary>
	public enum PackageConditionTypes
	{
		None = 0,
		IntelliVolume = 1,
		Group = 2,
		Attribute = 3,
		Volume = 4
	}

	/// <summary>
	/// Includes is zero, the default; Overlaps is 1 and the negated modes are 2 and 3.
	/// </summary>
	public enum VolumeConditionMode
	{
		Includes = 0,
		Overlaps = 1,
		NotIncludes = 2,
		NotOverlaps = 3
	}
}
