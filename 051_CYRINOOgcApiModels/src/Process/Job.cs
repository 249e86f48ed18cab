/*
 * Describes one job's state for JSON output, leaving out members that were never set: null strings
 * and links, and timestamps or progress still at their type default.
 */
using System;
using System.Collections.Generic;

using System.Text.Json.Serialization;

namespace CYRINO.OgcApi.Models.Process
{
    public class Job
    {
        public string ProcessID { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string Type { get; set; }
        public string JobID { get; set; }
        public JobStatus Status { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string Message { get; set; }

        /// <summary>
        /// WhenWritingDefault compares against default(DateTimeOffset), so a timestamp that was
        /// never assigned is omitted rather than written as the minimum date.
        /// </summary>
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
        public DateTimeOffset Created { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
        public DateTimeOffset Started { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
        public DateTimeOffset Finished { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
        public DateTimeOffset Updated { get; set; }
        /// <summary>
        /// A progress of 0 equals the int default and is therefore omitted too.
        /// </summary>
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
        public int Progress { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public List<Link> Links { get; set; } = new List<Link>();
    }
}
