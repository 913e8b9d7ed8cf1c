/*
 * Serializable key-value pair of strings, both null in a default instance.
 */
using System;
using System.Runtime.Serialization; // DataContract

namespace UniversalPlantViewerApi.Model.Parameter
{
	[Serializable, DataContract]
	public struct Attribute
	{
		[DataMember]
		public string Key;
		[DataMember]
		public string Value;
	}
}
