using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace CYRINO.XServer.Client {
    #pragma warning disable // Disable all warnings

    /// <summary>Defines an off road route location.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class OffRoadRouteLocation : RouteLocation
    {
        [JsonProperty("roadAccessCoordinate", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Coordinate RoadAccessCoordinate { get; set; }
    
        [JsonProperty("sideOfStreetRestriction", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public SideOfStreetRestriction? SideOfStreetRestriction { get; set; }
    
        [JsonProperty("offRoadCoordinate", Required = Required.Always)]
        [Required]
        public Coordinate OffRoadCoordinate { get; set; } = new Coordinate();
    
    }
    #pragma warning restore  // Enable all warnings
}
