/*
 * Enumerates the ways a process can be run or controlled, each tagged with the lowercase
 * hyphenated name handed to the string-enum converter.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace CYRINO.OgcApi.Models.Process
{
    [JsonConverter(typeof(Serialization.StringEnumSystemTextJsonConverter<JobControlOptions>))]
    public enum JobControlOptions
    {
        [EnumMember(Value = "sync-execute")]
        SyncExecute,
        [EnumMember(Value = "async-execute")]
        AsyncExecute,
        [EnumMember(Value = "dismiss")]
        Dismiss
    }
}
