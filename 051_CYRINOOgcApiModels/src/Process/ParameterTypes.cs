/*
 * Lists the value types a schema can declare, matching JSON Schema's type keywords, each mapped
 * through EnumMember to the lowercase name given to the string-enum converter.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace CYRINO.OgcApi.Models.Process
{
    [JsonConverter(typeof(Serialization.StringEnumSystemTextJsonConverter<ParameterTypes>))]
    public enum ParameterTypes
    {
        [EnumMember(Value = "object")]
        Object,
        [EnumMember(Value = "string")]
        String,
        [EnumMember(Value = "integer")]
        Integer,
        [EnumMember(Value = "number")]
        Number,
        [EnumMember(Value = "boolean")]
        Boolean,
        [EnumMember(Value = "array")]
        Array
    }
}
