using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace CYRINO.XServer.Client {
    #pragma warning disable // Disable all warnings

    /// <summary>Defines an on road route location, which must be on road and can have an optional side of road restriction.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class OnRoadRouteLocation : RouteLocation
    {
        [JsonProperty("considerAlternativeNearByRoads", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? ConsiderAlternativeNearByRoads { get; set; }
    
        [JsonProperty("sideOfStreetRestriction", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public SideOfStreetRestriction? SideOfStreetRestriction { get; set; }
    
        [JsonProperty("coordinate", Required = Required.Always)]
        [Required]
        public Coordinate Coordinate { get; set; } = new Coordinate();
    
    }
    #pragma warning restore  // Enable all warnings
}
