/*
 * Reads a JSON value generically through ExpandoObjectConverter, then returns it wrapped in
 * ParseJSON.ParseFontArray instead of the raw ExpandoObject, list or primitive.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model
{
    class ParsingFontsJsonConverter : ExpandoObjectConverter
    {
        public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            var o = base.ReadJson(reader, objectType, existingValue, serializer);
            return new ParseJSON.ParseFontArray(o);
        }
    }
}
