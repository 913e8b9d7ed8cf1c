/*
 * Serializable record of attribute edits: a ChangeSet holds a list of ChangeSetLine entries, each
 * pairing a source value with its custom value for one Id.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization; // DataContract
namespace UniversalPlantViewerApi.Model.CustomAttributes
{
	[Serializable, DataContract]
	public class ChangeSet
	{
		/// <summary>
		/// No initializer, so Changes is null until assigned.
		/// </summary>
		[DataMember]
		public List<ChangeSetLine> Changes;
	}
	[Serializable, DataContract]
	public struct ChangeSetLine
	{
		[DataMember]
		public int Id;
		[DataMember]
		public string SourceValue;
		[DataMember]
		public string CustomValue;
		[DataMember]
		public string User;
		[DataMember]
		public string Timestamp;
		[DataMember]
		public bool IsSessionChange;
	}
}
