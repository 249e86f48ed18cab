using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace CYRINO.XServer.Client {
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class Network
    {
        [JsonProperty("penaltiesByNetworkClass", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public PenaltiesByNetworkClass PenaltiesByNetworkClass { get; set; }
    
        [JsonProperty("rampPenalty", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? RampPenalty { get; set; }
    
    }
    #pragma warning restore  // Enable all warnings
}
