/*
 * A Json.NET converter that writes a Vector3D as an object with X, Y and Z properties and reads it
 * back, matching those names in any letter case.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NewMath.Algebra;

namespace UniversalPlantDesignerShared.Json.Converter
{
	public class Vector3DConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			Vector3D v = (Vector3D)value;
			JObject o = new JObject
			{
				{nameof(v.X), v.X},
				{nameof(v.Y), v.Y},
				{nameof(v.Z), v.Z},
			};
			o.WriteTo(writer);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// A JSON null gives a null result, which covers the nullable Vector3D that CanConvert
			// also accepts.
			if (reader.TokenType == JsonToken.Null) { return null; }
			JObject jsonObject = JObject.Load(reader);

			return new Vector3D(
				jsonObject.GetValue(nameof(Vector3D.X), StringComparison.OrdinalIgnoreCase).ToObject<double>(),
				jsonObject.GetValue(nameof(Vector3D.Y), StringComparison.OrdinalIgnoreCase).ToObject<double>(),
				jsonObject.GetValue(nameof(Vector3D.Z), StringComparison.OrdinalIgnoreCase).ToObject<double>()
			);
		}

		/// <summary>
		/// Because CanRead is true, Json.NET uses ReadJson for deserializing as well as WriteJson
		/// for serializing.
		/// </summary>
		public override bool CanRead => true;

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(Vector3D) || objectType == typeof(Vector3D?);
		}
	}
}
