/*
 * Serializable named URL: a Name string paired with a Url string.
 */
using System;
using System.Runtime.Serialization; // DataContract

namespace UniversalPlantViewerApi.Model.Parameter
{
	[Serializable, DataContract]
	public struct Link
	{
		[DataMember]
		public string Name;
		[DataMember]
		public string Url;
	}
}
