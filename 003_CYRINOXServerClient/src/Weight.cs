namespace CYRINO.XServer.Client
{
    #pragma warning disable // Disable all warnings

    /// <summary>Describes a unit's weight constraints parameters.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public partial class Weight 
    {
        /// <summary>Gets or sets the weight of the vehicle including driver and empty load carrier. Optional, defaults to 0.</summary>
        [Newtonsoft.Json.JsonProperty("emptyWeight", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? EmptyWeight { get; set; }
    
        /// <summary>Gets or sets the weight of everything loaded onto the vehicle including weight of all load carriers. Optional, defaults to 0.</summary>
        [Newtonsoft.Json.JsonProperty("loadWeight", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? LoadWeight { get; set; }
    
        /// <summary>Gets or sets the total permitted weight of the vehicle. Optional, if specified, must be greater than or equal to 'emptyWeight' plus 'loadWeight'.</summary>
        [Newtonsoft.Json.JsonProperty("totalPermittedWeight", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? TotalPermittedWeight { get; set; }
    
    }
}
