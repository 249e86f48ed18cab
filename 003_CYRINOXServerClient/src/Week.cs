namespace CYRINO.XServer.Client
{
    #pragma warning disable // Disable all warnings

    /// <summary>Describes the regular weekly availability of a resource.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public partial class Week 
    {
        /// <summary>Gets or sets whether the resource is available on Mondays. Optional, defaults to true.</summary>
        [Newtonsoft.Json.JsonProperty("monday", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Monday { get; set; }
    
        /// <summary>Gets or sets whether the resource is available on Tuesdays. Optional, defaults to true.</summary>
        [Newtonsoft.Json.JsonProperty("tuesday", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Tuesday { get; set; }
    
        /// <summary>Gets or sets whether the resource is available on Wednesdays. Optional, defaults to true.</summary>
        [Newtonsoft.Json.JsonProperty("wednesday", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Wednesday { get; set; }
    
        /// <summary>Gets or sets whether the resource is available on Thursdays. Optional, defaults to true.</summary>
        [Newtonsoft.Json.JsonProperty("thursday", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Thursday { get; set; }
    
        /// <summary>Gets or sets whether the resource is available on Fridays. Optional, defaults to true.</summary>
        [Newtonsoft.Json.JsonProperty("friday", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Friday { get; set; }
    
        /// <summary>Gets or sets whether the resource is available on Saturdays. Optional, defaults to true.</summary>
        [Newtonsoft.Json.JsonProperty("saturday", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Saturday { get; set; }
    
        /// <summary>Gets or sets whether the resource is available on Sundays. Optional, defaults to true.</summary>
        [Newtonsoft.Json.JsonProperty("sunday", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Sunday { get; set; }
    
    }
}
