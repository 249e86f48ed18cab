/*
 * Lists the states a job can report, from accepted and running to successful, failed or dismissed,
 * plus unknown; each carries a lowercase EnumMember name for the string-enum converter.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace CYRINO.OgcApi.Models.Process
{
    [JsonConverter(typeof(Serialization.StringEnumSystemTextJsonConverter<JobStatus>))]
    public enum JobStatus
    {
        [EnumMember(Value = "accepted")]
        Accepted,
        [EnumMember(Value = "running")]
        Running,
        [EnumMember(Value = "successful")]
        Successful,
        [EnumMember(Value = "failed")]
        Failed,
        [EnumMember(Value = "dismissed")]
        Dismissed,
        [EnumMember(Value = "unknown")]
        Unknown
    }
}
