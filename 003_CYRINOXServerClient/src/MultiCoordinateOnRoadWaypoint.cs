using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace CYRINO.XServer.Client {
    #pragma warning disable // Disable all warnings

    /// <summary>Defines an on road waypoint with several geographic coordinates.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class MultiCoordinateOnRoadWaypoint : InputWaypoint
    {
        [JsonProperty("coordinates", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<Coordinate> Coordinates { get; set; }
    
        [JsonProperty("vehicleParameters", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public VehicleParametersAtWaypoint VehicleParameters { get; set; }
    
    }
    #pragma warning restore  // Enable all warnings
}
