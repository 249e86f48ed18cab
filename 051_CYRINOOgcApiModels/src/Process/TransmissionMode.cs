/*
 * Lists whether an output is returned inline as a value or as a reference, with lowercase
 * EnumMember names.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace CYRINO.OgcApi.Models.Process
{
    [JsonConverter(typeof(Serialization.StringEnumSystemTextJsonConverter<TransmissionMode>))]
    public enum TransmissionMode
    {
        [EnumMember(Value = "value")]
        Value,
        [EnumMember(Value = "reference")]
        Reference
    }
}
