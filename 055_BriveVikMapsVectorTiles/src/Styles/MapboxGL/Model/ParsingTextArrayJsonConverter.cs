/*
 * Reads a JSON value through ExpandoObjectConverter and returns a ParseJSON.ParseTextArray built
 * from that result, so callers never receive the raw expando or list.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model
{
    class ParsingTextArrayJsonConverter : ExpandoObjectConverter
    {
        public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            var o = base.ReadJson(reader, objectType, existingValue, serializer);
            return new ParseJSON.ParseTextArray(o);
        }
    }
}
