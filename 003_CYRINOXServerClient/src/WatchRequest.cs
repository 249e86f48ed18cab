using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace CYRINO.XServer.Client
{
    /// <summary>WatchRequest</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class WatchRequest
    {
        /// <summary>A unique identifier for the running task.</summary>
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Id { get; set; }
    
        /// <summary>The progress update period for progress consumer.</summary>
        [Newtonsoft.Json.JsonProperty("progressUpdatePeriod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? ProgressUpdatePeriod { get; set; }
    
        /// <summary>The maximum polling period.</summary>
        [Newtonsoft.Json.JsonProperty("maximumPollingPeriod", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? MaximumPollingPeriod { get; set; }
    }

}
