/*
 * Writes a builder description as one JSON object holding the transformed description as
 * serialized, plus a "Settings" object that merges the settings with the grid settings and is
 * written only when both are set. A null value writes an empty object.
 */
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization
{
	/// <summary>
	/// JSON Converter für <see cref="BuilderDescription"/>.
	/// </summary>
	internal class BuilderDescriptionJsonConverter : JsonWriteOnlyConverter<BuilderDescription>
	{
		public override void WriteJson(JsonWriter writer, BuilderDescription value, JsonSerializer serializer)
		{
			var jObject = new JObject();
			if (value?.TransformedDescription != null)
			{
				var transformedDescriptionToken = JToken.FromObject(value.TransformedDescription, serializer);
				var transformedDescriptionProperty = new JProperty(JsonWriterHelper.FormatForJson("TransformedDescription", serializer), transformedDescriptionToken);
				jObject.Add(transformedDescriptionProperty);
			}

			if (value?.Settings != null && value?.GridSettings != null)
			{
				// The cast needs Settings to serialize to a JSON object; each grid-settings
				// property is then appended to it, and a name present in both would make
				// JObject.Add throw.
				var settingsJObject = (JObject)JToken.FromObject(value.Settings, serializer);
				var gridSettingsToken = JToken.FromObject(value.GridSettings, serializer);

				foreach (var child in gridSettingsToken.Children())
				{
					settingsJObject.Add(child);
				}

				var settingsProperty = new JProperty(JsonWriterHelper.FormatForJson("Settings", serializer), settingsJObject);
				jObject.Add(settingsProperty);
			}

			jObject.WriteTo(writer);
		}
	}
}
