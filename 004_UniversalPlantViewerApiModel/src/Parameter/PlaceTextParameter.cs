/*
 * Serializable request to place text on a drawing, giving position, Euler rotation, alignment,
 * color, size and a test-mode flag.
 */
using System;
using System.Runtime.Serialization; // DataContract

namespace UniversalPlantViewerApi.Model.Parameter
{
	[Serializable, DataContract]
	public class PlaceTextParameter
	{
		[DataMember]
		public string DrawingId;

		[DataMember]
		public Vector3 Position;
		[DataMember]
		public Vector3 EulerRotation;

		[DataMember]
		public string Text;
		/// <summary>
		/// Defaults to UpperLeft, the anchor value zero.
		/// </summary>
		[DataMember]
		public UnityTextAnchor Alignment;
		[DataMember]
		public Color Color;
		[DataMember]
		public float Size;

		[DataMember]
		public bool TestMode;
	}
}
