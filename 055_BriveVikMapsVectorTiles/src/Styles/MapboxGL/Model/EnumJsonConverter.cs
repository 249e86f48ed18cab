/*
 * Turns a JSON string into a value of the target property's enum type through
 * BasicOperations.EnumFromStringNoGenerics. Any other token, or text that matches no member,
 * yields null, and writing is refused.
 */
using System;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON;
using Newtonsoft.Json;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model
{
	public class EnumJsonConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.String)
			{
				var s = reader.Value?.ToString();
				if (BasicOperations.EnumFromStringNoGenerics(s, objectType, out var r))
				{
					return r;
				}
			}

			return null;
		}

		/// <summary>
		/// This is consulted only when the converter is registered globally. The attribute on
		/// Layer.Type makes Json.NET use the converter directly.
		/// </summary>
		public override bool CanConvert(Type objectType)
		{
			return objectType.IsEnum;
		}
	}
}
