/*
 * Describes a process and its execution options; ProcessSummary derives a reduced copy.
 */
using System.Collections.Generic;

using System.Text.Json.Serialization;

namespace CYRINO.OgcApi.Models.Process
{
    public class Process
    {
        public Process()
        { }

        public Process(string id)
        {
            Id = id;
        }

        /// <summary>
        /// Has no setter, so the id can only be fixed through the constructor taking it; the
        /// parameterless constructor leaves it null.
        /// </summary>
        public string Id { get; }
        [JsonConverter(typeof(Serialization.LocalizableStringWriteStringSystemTextJsonConverter))]
        public LocalizableString Title { get; set; }
        [JsonConverter(typeof(Serialization.LocalizableStringWriteStringSystemTextJsonConverter))]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public LocalizableString Description { get; set; }
        public string Version { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public List<JobControlOptions> JobControlOptions { get; set; } = new List<JobControlOptions>();
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public List<TransmissionMode> OutputTransmission { get; set; } = new List<TransmissionMode>();
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public Dictionary<string, Input> Inputs { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public Outputs Outputs { get; set; }
        public List<Link> Links { get; set; } = new List<Link>();

        /// <summary>
        /// Builds a copy without Outputs, so outputs stay null and are omitted when written; new
        /// lists and a new input dictionary are filled from this instance, but their elements are
        /// the same objects, so changing an Input affects both.
        /// </summary>
        public Process ProcessSummary()
        {
            var item = new Process(this.Id)
            {
                Version = this.Version,
                Title = this.Title
            };

            // A null source list is skipped, leaving the copy's empty list, so the summary writes
            // an empty array where the original omitted the member.
            if(this.JobControlOptions != null)
                item.JobControlOptions.AddRange(this.JobControlOptions);
            if(this.OutputTransmission != null)
                item.OutputTransmission.AddRange(this.OutputTransmission);
            if(this.Links != null)
                item.Links.AddRange(this.Links);
            if (this.Inputs != null)
                item.Inputs = new Dictionary<string, Input>(this.Inputs);
            item.Description = this.Description;
            return item;
        }
    }
}
