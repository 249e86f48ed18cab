/*
 * Serializes a legend builder by reflection into a flat JSON object: a "displayStyle" entry from
 * the runtime type name, followed by one entry per property whose value is a bool, string, float,
 * double or enum. Property names come from a DataMemberAttribute when one is present.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization
{
	/// <summary>
	/// JSON Converter für Legende- unsw. -Editoren.
	/// </summary>
	public class BuilderJsonConverter : WriteOnlyJsonConverter
	{
		/// <summary>Gibt anstelle es Namens der Eigenschaft den Namen, die im <see cref="DataMemberAttribute"/> steht, zurück.</summary>
		private static string GetJsonPropertyName(PropertyDescriptor pd, JsonSerializer serializer)
		{
			// The first DataMemberAttribute found wins; its Name is used when set, otherwise the
			// plain property name, and both pass through FormatForJson.
			foreach (var attr in pd.Attributes)
			{
				var dma = attr as DataMemberAttribute;
				if (dma != null)
				{
					return JsonWriterHelper.FormatForJson(dma.Name ?? pd.Name, serializer);
				}
			}

			return JsonWriterHelper.FormatForJson(pd.Name, serializer);
		}

		public override void WriteJson(JsonWriter writer, object builder, JsonSerializer serializer)
		{
			if (builder == null)
			{
				return;
			}

			JObject jObject = new JObject();
			jObject.AddFirst(new JProperty("displayStyle", new JValue(JsonWriterHelper.FormatForJson(builder.GetType().Name, serializer))));

			foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(builder))
			{
				object value = pd.GetValue(builder);
				// Null values and values of any other type, such as int or nested objects, produce
				// no entry.
				if (value != null)
				{
					JValue jValueForProperty = null;
					if (value is bool boolValue)
					{
						jValueForProperty = new JValue(boolValue);
					}
					else if (value is string stringValue)
					{
						jValueForProperty = new JValue(stringValue);
					}
					else if (value is float floatValue)
					{
						// Floats are rounded to four decimals, e.g. 0.123456f becomes 0.1235.
						jValueForProperty = new JValue(Math.Round(floatValue, 4));
					}
					else if (value is double doubleValue)
					{
						jValueForProperty = new JValue(doubleValue);
					}
					else if (value.GetType().IsEnum)
					{
						jValueForProperty = new JValue(JsonWriterHelper.FormatForJson(value.ToString(), serializer));
					}

					if (jValueForProperty != null)
					{
						jObject.Add(new JProperty(GetJsonPropertyName(pd, serializer), jValueForProperty));
					}
				}
			}

			if (jObject != null)
			{
				jObject.WriteTo(writer);
			}
		}

		public override bool CanConvert(Type objectType)
		{
			// Matched by the simple interface name, so the namespace of the interface is not
			// checked.
			return objectType.GetInterface("ILegendBuilder") != null;
		}
	}
}
