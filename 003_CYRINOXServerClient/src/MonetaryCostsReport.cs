using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace CYRINO.XServer.Client {
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class MonetaryCostsReport
    {
        /// <summary>Total monetary costs.</summary>
        [JsonProperty("totalCost", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? TotalCost { get; set; }
    
        /// <summary>Monetary costs for distance.</summary>
        [JsonProperty("distanceCost", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? DistanceCost { get; set; }
    
        /// <summary>Monetary costs for driver working times.</summary>
        [JsonProperty("workingTimeCost", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? WorkingTimeCost { get; set; }
    
        /// <summary>Monetary costs for the energy consumption of vehicles.</summary>
        [JsonProperty("energyCost", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? EnergyCost { get; set; }
    
        /// <summary>Monetary costs occurring from toll fees along the route.</summary>
        [JsonProperty("tollCost", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? TollCost { get; set; }
    
    }
    #pragma warning restore  // Enable all warnings
}
