/*
 * Converts LocalizableString for Newtonsoft.Json: a JSON string becomes one entry under the empty
 * key, and a JSON object supplies one entry per string property. Writing reverses this, so a value
 * read as a plain string is written back as a plain string.
 */
using System;
using System.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYRINO.OgcApi.Models.Serialization
{
    public class LocalizableStringNewtonsoftJsonConverter : JsonConverter<LocalizableString>
    {
        public override LocalizableString ReadJson(JsonReader reader, Type objectType, LocalizableString existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // existingValue is not guaranteed, because reference loop handling.
            LocalizableString localized = null;
            if (hasExistingValue && existingValue != null)
                localized = existingValue;
            else
                localized = new LocalizableString();

            if (reader.TokenType == JsonToken.String)
            {
                // The empty key is what WriteJson looks for to write a bare string again.
                localized.Set("", (string)reader.Value);
                return localized;
            }

            if (reader.TokenType == JsonToken.StartObject)
            {
                // ReadFrom consumes the whole object, leaving the reader on its end token as
                // Newtonsoft expects; non-string members are skipped, so {"en":"Roads","de":5}
                // keeps only en.
                JObject obj = (JObject)JToken.ReadFrom(reader);

                foreach (JProperty prop in obj.Properties())
                {
                    if (prop.Value.Type == JTokenType.String)
                        localized.Set(prop.Name, prop.Value.Value<string>());
                }

                return localized;
            }

            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            // Numbers, booleans, arrays and other tokens are rejected.
            throw new NotSupportedException();
        }

        public override void WriteJson(JsonWriter writer, LocalizableString value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            var values = value.ToList();
            // An empty value has no entries and is written as {}; an empty-key entry alongside
            // others is written as a property with an empty name.
            if (values.Count == 1 && values[0].Key == "")
            {
                writer.WriteValue(values[0].Value);
            }
            else
            {
                writer.WriteStartObject();
                foreach (var keyValuePair in values)
                {
                    writer.WritePropertyName(keyValuePair.Key);
                    writer.WriteValue(keyValuePair.Value);
                }
                writer.WriteEndObject();
            }
        }
    }
}
