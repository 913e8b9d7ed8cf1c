/*
 * Serializable definition of one custom attribute: its name, data kind in Mode, three free string
 * parameters, a read-only flag and its source definitions.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization; // DataContract

namespace UniversalPlantViewerApi.Model.CustomAttributes
{
	[Serializable, DataContract]
	public class Definition
	{
		[DataMember]
		public string Name;
		[DataMember]
		public CustomAttributeDataType Mode;
		[DataMember]
		public string Parameter1;
		[DataMember]
		public string Parameter2;
		[DataMember]
		public string Parameter3;
		[DataMember]
		public bool ReadOnly;
		[DataMember]
		public List<CustomAttributeSourceDefinition> SourceDefinitions;
	}
}
