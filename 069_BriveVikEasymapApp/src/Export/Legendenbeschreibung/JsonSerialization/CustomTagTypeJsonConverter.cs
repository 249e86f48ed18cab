using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;

namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization
{
	/// <summary>
	/// Schreibt CustomTag-Typen in der von der Legendenbeschreibung vorgesehenen Form zurück.
	/// </summary>
	public class CustomTagTypeJsonConverter : JsonWriteOnlyConverter<Type>
	{
		public override void WriteJson(JsonWriter writer, Type value, JsonSerializer serializer)
		{
			JToken token = JToken.FromObject(value);
			if (token is JValue jValue)
			{
				// The type is replaced by its custom tag name, e.g. a SizelessFont type is written
				// as "sizelessFont".
				jValue.Value = CustomTagJsonConverter.GetCustomTagType(value);
			}

			token.WriteTo(writer);
		}

		/// <summary>
		/// Überschreibt ggf. einen Converter. Soll im ContractResolver aufgerufen werden und greift, wenn der JsonProperties.PropertyName == "CustomTagType" ist.
		/// </summary>
		public static void CheckApplyCustomTagTypeJsonConverter(JsonProperty property)
		{
			// Applied only when the name matches case-insensitively and the property type is Type;
			// other properties keep their converter.
			if (property.PropertyName.Equals("CustomTagType", StringComparison.OrdinalIgnoreCase) && property.PropertyType == typeof(Type))
			{
				property.Converter = new CustomTagTypeJsonConverter();
			}
		}
	}
}
