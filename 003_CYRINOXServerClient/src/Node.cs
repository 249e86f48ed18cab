using System;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace CYRINO.XServer.Client {
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class Node
    {
        [JsonProperty("type", Required = Required.Always)]
        [Required(AllowEmptyStrings = true)]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public NodeType Type { get; set; }
    
        [JsonProperty("eventIndices", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<int> EventIndices { get; set; }
    
        [JsonProperty("polylineIndex", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? PolylineIndex { get; set; }
    
        [JsonProperty("violated", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? Violated { get; set; }
    
        [JsonProperty("coordinate", Required = Required.Always)]
        [Required]
        public Coordinate Coordinate { get; set; } = new Coordinate();
    
    }
    #pragma warning restore  // Enable all warnings
}
