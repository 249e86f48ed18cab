/*
 * Newtonsoft converter that replaces the generic ExpandoObjectConverter result with a
 * ParseJSON.ParseFloat wrapper.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model
{
    class ParsingFloatJsonConverter : ExpandoObjectConverter
    {
        public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            // The base reader turns objects into ExpandoObject and arrays into lists, and leaves
            // scalars as primitives; whichever comes back goes into the wrapper.
            var o = base.ReadJson(reader, objectType, existingValue, serializer);
            return new ParseJSON.ParseFloat(o);
        }
    }
}
