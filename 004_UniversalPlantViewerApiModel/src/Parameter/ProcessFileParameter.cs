/*
 * Serializable file payload with raw byte and Base64 string fields, both null by default.
 */
using System;
using System.Runtime.Serialization; // DataContract

namespace UniversalPlantViewerApi.Model.Parameter
{
	[Serializable, DataContract]
	public class ProcessFileParameter
	{
		[DataMember]
		public byte[] Content;
		[DataMember]
		public string ContentBase64 = null;
	}
}
