/*
 * Writes a DescriptionType value as a single JSON string: its enum name as given by ToString,
 * passed through FormatForJson with the current serializer.
 */
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization
{
	/// <summary>
	/// Schreibt DescriptionType als CamelCase in den Export.
	/// </summary>
	internal class DescriptionTypeJsonConverter : JsonWriteOnlyConverter<DescriptionType>
	{
		public override void WriteJson(JsonWriter writer, DescriptionType value, JsonSerializer serializer)
		{
			var token = new JValue(JsonWriterHelper.FormatForJson(value.ToString(), serializer));
			token.WriteTo(writer);
		}
	}
}
