/*
 * Defines the data kinds a custom attribute can take, and a serializable source definition naming
 * a source attribute, filter and default value.
 */
using System;
using System.Runtime.Serialization; // DataContract

namespace UniversalPlantViewerApi.Model.CustomAttributes
{
	[Serializable, DataContract]
	public enum CustomAttributeDataType
	{
		Calculation = 0,
		CodeList = 1,
		FreeText = 2,
		Numeric = 3,
		NumericWithUnit = 4,
		Unknown = 5,
		Color = 6
	}

	[Serializable, DataContract]
	public struct CustomAttributeSourceDefinition
	{
		[DataMember]
		public int Id;
		[DataMember]
		public string SourceAttribute;
		[DataMember]
		public string Filter;
		[DataMember]
		public string DefaultValue;
	}
}
