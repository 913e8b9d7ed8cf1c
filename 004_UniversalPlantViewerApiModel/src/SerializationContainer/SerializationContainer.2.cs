using System;
using UniversalPlantViewerApi.Model.Parameter;

namespace UniversalPlantViewerApi.Model.SerializationContainer
{
	/// <summary>
	/// Base is zero, so an unset mode is Base.
	/// </summary>
	public enum ConsolidationMode
	{
		Base = 0,
		AndNot = 1,
		Or = 2,
		And = 3
	}

	public enum AttributeConditionComparison
	{
		Equals = 0,
		NotEquals = 1,
		Like = 2,
		NotLike = 3
	}
        
	/// <summary>
	/// Numeric values identify condition types on the wire; keep them stable.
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
	/// The Not variants are the negations of Includes and Overlaps.
	/// </summary>
	public enum VolumeConditionMode
	{
		Includes = 0,
		Overlaps = 1,
		NotIncludes = 2,
		NotOverlaps = 3
	}
}
