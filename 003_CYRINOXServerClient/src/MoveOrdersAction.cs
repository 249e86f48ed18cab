using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace CYRINO.XServer.Client {
    #pragma warning disable // Disable all warnings

    /// <summary>Contains all information needed to move orders from an existing trip to another existing trip.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class MoveOrdersAction : ChangeToursAction
    {
        /// <summary>Orders to move.</summary>
        [JsonProperty("orderIds", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<string> OrderIds { get; set; }
    
        /// <summary>Trip to move the orders to.</summary>
        [JsonProperty("targetTripId", Required = Required.Always)]
        [Required(AllowEmptyStrings = true)]
        public string TargetTripId { get; set; }
    
        [JsonProperty("visitInsertionPosition", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public InsertionPosition VisitInsertionPosition { get; set; }
    
        [JsonProperty("pickupInsertionPosition", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public InsertionPosition PickupInsertionPosition { get; set; }
    
        [JsonProperty("deliveryInsertionPosition", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public InsertionPosition DeliveryInsertionPosition { get; set; }
    
    }
    #pragma warning restore  // Enable all warnings
}
