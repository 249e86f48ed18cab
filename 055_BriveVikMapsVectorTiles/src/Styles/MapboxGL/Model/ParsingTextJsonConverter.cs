/*
 * Lets ExpandoObjectConverter read the JSON value as it normally would, then wraps that object,
 * list or primitive in ParseJSON.ParseText and returns the wrapper.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model
{
    class ParsingTextJsonConverter : ExpandoObjectConverter
    {
        public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            var o = base.ReadJson(reader, objectType, existingValue, serializer);
            return new ParseJSON.ParseText(o);
        }
    }
}
