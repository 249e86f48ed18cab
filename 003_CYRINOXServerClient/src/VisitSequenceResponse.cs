using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYRINO.XServer.Client
{
    /// <summary>A visit sequence response containing the sequence with the particular location identifiers with optional total distance and total travel time.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class VisitSequenceResponse : ResponseBase
    {
        /// <summary>The visit sequence calculated with the provided locations and distance matrix. Usually returned ordered from start/origin to end/destination.</summary>
        [Newtonsoft.Json.JsonProperty("sequence", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<VisitLocation> Sequence { get; set; }
    
        /// <summary>The total distance of the returned visit sequence (optional output).</summary>
        [Newtonsoft.Json.JsonProperty("distance", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? Distance { get; set; }
    
        /// <summary>The total travel time of the returned visit sequence in seconds (optional output).</summary>
        [Newtonsoft.Json.JsonProperty("travelTime", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? TravelTime { get; set; }
    }

}
