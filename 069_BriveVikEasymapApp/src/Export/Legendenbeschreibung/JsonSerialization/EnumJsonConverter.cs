using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization
{
	/// <summary>
	/// JSON Converter für Enums.
	/// </summary>
	public class EnumJsonConverter<T> : JsonWriteOnlyConverter<T>
	{
		public override void WriteJson(JsonWriter writer, T value, JsonSerializer serializer)
		{
			var token = ToJValue(value, serializer);
			if (token != null)
			{
				token.WriteTo(writer);
			}
		}

		public static JValue ToJValue(object value, JsonSerializer serializer)
		{
			return EnumAsStringJsonConverter.ToJValue(value, typeof(T), serializer);
		}
	}

	/// <summary>
	/// JSON Converter für Enums, die als String serialisiert werden.
	/// </summary>
	public class EnumAsStringJsonConverter : WriteOnlyJsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value == null)
			{
				return;
			}

			Type t = value.GetType();
			if (!t.IsEnum)
			{
				throw new NotSupportedException(); //von CanConvert unterstuetzt
			}

			var token = ToJValue(value, t, serializer);
			if (token != null)
			{
				token.WriteTo(writer);
			}
		}

		/// <summary>Gibt das fertige <see cref="JValue"/> zurück, das in den Ziel-Stream geschrieben werden kann.</summary>
		public static JValue ToJValue(object value, Type enumType, JsonSerializer serializer)
		{
			JToken token = JToken.FromObject(value);
			if (token is JValue jValue)
			{
				// Values without a defined name, such as combined flags or undefined numbers, are
				// written as their numeric value.
				var displayStr = Enum.GetName(enumType, value);
				if (string.IsNullOrEmpty(displayStr))
				{
					// Kein Name gefunden, warum auch immer.
					return jValue;
				}
				// Only members declared on the enum itself are considered, so inherited members of
				// the same name are skipped.
				var me = enumType.GetMember(displayStr).FirstOrDefault(_m => _m.DeclaringType == enumType);
				var enumMemberAttribute = me.GetCustomAttributes(typeof(EnumMemberAttribute), false).FirstOrDefault() as EnumMemberAttribute;
				// An EnumMember value replaces the name only when it was set explicitly.
				if ((enumMemberAttribute?.Value != null) && (enumMemberAttribute?.IsValueSetExplicitly).Equals(true))
				{
					displayStr = enumMemberAttribute.Value;
				}

				// The explicit value also goes through the serializer's naming rules.
				displayStr = JsonWriterHelper.FormatForJson(displayStr, serializer);
				jValue.Value = displayStr;
				return jValue;
			}
			else
			{
				return null;
			}
		}

		public override bool CanConvert(Type objectType)
		{
			return objectType.IsEnum;
		}
	}
}
