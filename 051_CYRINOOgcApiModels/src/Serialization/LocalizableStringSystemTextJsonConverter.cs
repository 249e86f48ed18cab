/*
 * Converts LocalizableString for System.Text.Json with the same rules as the Newtonsoft converter:
 * a bare string is one entry under the empty key, an object gives one entry per string property. A
 * subclass keeps that reading but can flatten each value to one string when writing, switched on
 * by the serializer options.
 */
using System;
using System.Linq;
using System.Text.Json;

namespace CYRINO.OgcApi.Models.Serialization
{
    public class LocalizableStringSystemTextJsonConverter : System.Text.Json.Serialization.JsonConverter<LocalizableString>
    {
        public override LocalizableString Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Unlike the Newtonsoft version, a fresh instance is always built; there is no
            // existing value to fill.
            var localized = new LocalizableString();

            if (reader.TokenType == JsonTokenType.String)
            {
                localized.Set("", reader.GetString());
                return localized;
            }

            if (reader.TokenType == JsonTokenType.StartObject)
            {
                // ParseValue reads the whole object and leaves the reader on its closing brace, as
                // a System.Text.Json converter must before returning; only string-valued
                // properties are kept.
                var jsonObject = JsonElement.ParseValue(ref reader);
                foreach (var prop in jsonObject.EnumerateObject())
                {
                    if (prop.Value.ValueKind == JsonValueKind.String)
                        localized.Set(prop.Name, prop.Value.GetString());
                }

                return localized;
            }

            if (reader.TokenType == JsonTokenType.Null)
            {
                return null;
            }

            throw new NotSupportedException();
        }

        public override void Write(Utf8JsonWriter writer, LocalizableString value, JsonSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            var values = value.ToList();
            if (values.Count == 1 && values[0].Key == "")
            {
                writer.WriteStringValue(values[0].Value);
            }
            else
            {
                writer.WriteStartObject();
                foreach (var keyValuePair in values)
                {
                    writer.WriteString(keyValuePair.Key, keyValuePair.Value);
                }
                writer.WriteEndObject();
            }
        }
    }

    public class LocalizableStringWriteStringSystemTextJsonConverter : LocalizableStringSystemTextJsonConverter
    {
        public override void Write(Utf8JsonWriter writer, LocalizableString value, JsonSerializerOptions options)
        {
            // Flattening happens only if some converter of type
            // EnableLocalizableStringWriteStringSystemTextJsonConverter is registered in the
            // options; without one this behaves like the base converter.
            if (!options.Converters.OfType<EnableLocalizableStringWriteStringSystemTextJsonConverter>().Any())
            {
                base.Write(writer, value, options);
                return;
            }

            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Written as one JSON string, so reading it back yields a single entry under the empty
            // key.
            var stringValue = value.ToString();
            writer.WriteStringValue(stringValue);
        }
    }
}
