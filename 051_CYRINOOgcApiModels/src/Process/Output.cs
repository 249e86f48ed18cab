/*
 * Models process input and output descriptions: Output pairs a localizable title and description
 * with a schema, _Schema extends Schema with recursive oneOf alternatives, and Input adds
 * occurrence bounds.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace CYRINO.OgcApi.Models.Process
{
    public class Output
    {
        [JsonConverter(typeof(Serialization.LocalizableStringWriteStringSystemTextJsonConverter))]
        public LocalizableString Title { get; set; }
        [JsonConverter(typeof(Serialization.LocalizableStringWriteStringSystemTextJsonConverter))]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public LocalizableString Description { get; set; }
        public _Schema Schema { get; set; }
    }

    public class _Schema : Schema
    {
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public List<_Schema> OneOf { get; set; }
    }
        
    public class Input : Output
    {
        public int MinOccurs { get; set; }
        /// <summary>
        /// Typed as object so it can hold a non-integer value; whatever is assigned is serialized
        /// as is.
        /// </summary>
        public object MaxOccurs { get; set; }
    }
}
