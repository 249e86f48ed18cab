using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace CYRINO.XServer.Client {
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class MaximumQuantityScenario
    {
        [JsonProperty("quantities", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<double> Quantities { get; set; }
    
        [JsonProperty("compartmentSetup", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public CompartmentSetup? CompartmentSetup { get; set; }
    
    }
    #pragma warning restore  // Enable all warnings
}
