using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace CYRINO.XServer.Client {
    #pragma warning disable // Disable all warnings

    /// <summary>Defines a waypoint with one off road geographic coordinate.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class OffRoadWaypoint : InputWaypoint
    {
        [JsonProperty("location", Required = Required.Always)]
        [Required]
        public OffRoadRouteLocation Location { get; set; }
    
        [JsonProperty("tourStopOptions", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public TourStopOptions TourStopOptions { get; set; }
    
        [JsonProperty("vehicleParameters", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public VehicleParametersAtWaypoint VehicleParameters { get; set; }
    
    }
    #pragma warning restore  // Enable all warnings
}
