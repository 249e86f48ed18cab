using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace CYRINO.XServer.Client {
    #pragma warning disable // Disable all warnings

    /// <summary>Determines how correspondent track position matched to the road network.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class MatchedTrackPosition
    {
        [JsonProperty("detail", Required = Required.Always)]
        [Required(AllowEmptyStrings = true)]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public MatchDetail Detail { get; set; }
    
        [JsonProperty("distanceFromPreviousMatch", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? DistanceFromPreviousMatch { get; set; }
    
        [JsonProperty("matchedSegment", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public MatchedSegment MatchedSegment { get; set; }
    
        [JsonProperty("matchedCoordinate", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Coordinate MatchedCoordinate { get; set; }
    
        [JsonProperty("quality", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public PositionQuality Quality { get; set; }
    
    }
    #pragma warning restore  // Enable all warnings
}
