using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace CYRINO.XServer.Client {
    #pragma warning disable // Disable all warnings

    /// <summary>Contains all information needed to move stops of one tour to another.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class MoveStopsAction : ChangeToursAction
    {
        /// <summary>Stops to be moved.</summary>
        [JsonProperty("stopIdentifiers", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<StopIdentifier> StopIdentifiers { get; set; }
    
        /// <summary>Tour to move the stops to.</summary>
        [JsonProperty("targetTripId", Required = Required.Always)]
        [Required(AllowEmptyStrings = true)]
        public string TargetTripId { get; set; }
    
        [JsonProperty("insertionPosition", Required = Required.Always)]
        [Required]
        public InsertionPosition InsertionPosition { get; set; } = new InsertionPosition();
    
    }
    #pragma warning restore  // Enable all warnings
}
