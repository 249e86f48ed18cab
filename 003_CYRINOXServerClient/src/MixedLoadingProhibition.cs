using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace CYRINO.XServer.Client {
    #pragma warning disable // Disable all warnings

    /// <summary>Declares that commodities from two different categories cannot be loaded simultaneously in a vehicle.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class MixedLoadingProhibition
    {
        [JsonProperty("conflictingCategory1", Required = Required.Always)]
        [Required(AllowEmptyStrings = true)]
        public string ConflictingCategory1 { get; set; }
    
        [JsonProperty("conflictingCategory2", Required = Required.Always)]
        [Required(AllowEmptyStrings = true)]
        public string ConflictingCategory2 { get; set; }
    
    }
    #pragma warning restore  // Enable all warnings
}
