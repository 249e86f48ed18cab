using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace CYRINO.XServer.Client {
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class MonetaryCostOptions
    {
        /// <summary>Cost for travelling a distance of 1 km.</summary>
        [JsonProperty("costPerKilometer", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? CostPerKilometer { get; set; }
    
        /// <summary>Cost per working hour.</summary>
        [JsonProperty("workingCostPerHour", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? WorkingCostPerHour { get; set; }
    
        /// <summary>Cost per fuel unit.</summary>
        [JsonProperty("costPerFuelUnit", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? CostPerFuelUnit { get; set; }
    
        /// <summary>Cost per electricity unit.</summary>
        [JsonProperty("costPerElectricityUnit", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? CostPerElectricityUnit { get; set; }
    
    }
    #pragma warning restore  // Enable all warnings
}
