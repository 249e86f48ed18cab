using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace CYRINO.XServer.Client {
    #pragma warning disable // Disable all warnings

    /// <summary>Contains all information needed to move trips to another vehicle.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class MoveTripsAction : ChangeToursAction
    {
        /// <summary>Trips to be moved.</summary>
        [JsonProperty("tripIds", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<string> TripIds { get; set; }
    
        /// <summary>Vehicle to move the trips to.</summary>
        [JsonProperty("targetVehicleId", Required = Required.Always)]
        [Required(AllowEmptyStrings = true)]
        public string TargetVehicleId { get; set; }
    
        [JsonProperty("insertionPosition", Required = Required.Always)]
        [Required]
        public InsertionPosition InsertionPosition { get; set; } = new InsertionPosition();
    
    }
    #pragma warning restore  // Enable all warnings
}
