using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CYRINO.OgcApi.Models.Serialization
{
    /// <summary>
    /// A switch, not a converter: when an instance is in JsonSerializerOptions.Converters,
    /// LocalizableStringWriteStringSystemTextJsonConverter writes each LocalizableString as the one
    /// text of the current UI culture. It converts no type itself.
    /// </summary>
    public class EnableLocalizableStringWriteStringSystemTextJsonConverter : JsonConverterFactory
    {
        public override bool CanConvert(Type typeToConvert)
        {
            return false;
        }

        public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
        {
            return null;
        }
    }
}
