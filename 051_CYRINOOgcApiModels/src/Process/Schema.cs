/*
 * Describes the shape of one value in JSON Schema terms, omitting unset reference members when
 * written; Type, MinItems and MaxItems are value types and behave differently.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace CYRINO.OgcApi.Models.Process
{
    public class Schema
    {
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string ContentMediaType { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string ContentEncoding { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string Ref { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public List<string> Enum { get; set; }
        /// <summary>
        /// Not nullable and without an ignore condition, so a type is always written, object when
        /// none is set.
        /// </summary>
        public ParameterTypes Type { get; set; } = ParameterTypes.Object;
        /// <summary>
        /// WhenWritingDefault tests against the int default 0, not the initializer 1, so a new
        /// Schema writes both item counts as 1 unless they are set to 0.
        /// </summary>
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
        public int MinItems { get; set; } = 1;
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
        public int MaxItems { get; set; } = 1;
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string Format { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public object Minimum { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public object Default { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public Dictionary<string, object> Properties { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public object Items { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public List<string> Required { get; set; }
    }
}
