/*
 * Writes formatting type converters as JSON objects that carry at most a "formatString" property.
 * Converters implementing IFormatString are written directly, list converters through their inner
 * converter, and any other TypeConverter as an empty object.
 */
using BriveVik.Data;
using BriveVik.Maps.Analysis.Data.ResultTables.TypeConverters;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;

namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization
{
	/// <summary>
	/// JSON Converter für Formatierungseinstellungen.
	/// </summary>
	public class FormatSettingJsonConverter : WriteOnlyJsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return typeof(TypeConverter).IsAssignableFrom(objectType);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// The IFormatString check comes first, so a converter that is both kinds is written
			// from its own format string, not from its inner converter.
			if (value is IFormatString ifs)
			{
				WriteJson(writer, ifs, serializer);
				return;
			}

			if (value is ObjectListTypeConverter oltc)
			{
				WriteJson(writer, oltc, serializer);
				return;
			}
			
			JObject jObject = new JObject();
			jObject.WriteTo(writer);
		}

		public void WriteJson(JsonWriter writer, IFormatString value, JsonSerializer serializer)
		{
			if (value is null)
			{
				return;
			}

			var jObject = new JObject();
			// An empty or null format string leaves the object empty, written as {}.
			if (!string.IsNullOrEmpty(value.FormatString))
			{
				jObject.AddFirst(new JProperty("formatString", new JValue(value.FormatString)));
			}

			jObject.WriteTo(writer);
		}

		public void WriteJson(JsonWriter writer, ObjectListTypeConverter value, JsonSerializer serializer)
		{
			if (value == null)
				return;

			// List converters are written through their inner converter; otherwise an empty
			// object is written.
			if (value.InnerTypeConverter is IFormatString ifs)
			{
				WriteJson(writer, ifs, serializer);
			}
			else
			{
				new JObject().WriteTo(writer);
			}
		}
		
	}
}
