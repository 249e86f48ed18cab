using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace CYRINO.XServer.Client {
    #pragma warning disable // Disable all warnings

    /// <summary>Contains the matched segment information, which contains the identifier and the encoded geometry.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class MatchedSegment
    {
        [JsonProperty("id", Required = Required.Always)]
        [Required(AllowEmptyStrings = true)]
        public string Id { get; set; }
    
        [JsonProperty("polyline", Required = Required.Always)]
        [Required]
        public EncodedGeometry Polyline { get; set; } = new EncodedGeometry();
    
    }
    #pragma warning restore  // Enable all warnings
}
