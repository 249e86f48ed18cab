namespace CYRINO.XServer.Client
{
    #pragma warning disable // Disable all warnings

    /// <summary>Describes limitations regarding driver's duty times following the rules applied within the EU.</summary>
    [Newtonsoft.Json.JsonConverter(typeof(JsonInheritanceConverter), "$type")]
    [JsonInheritance("MultiDayWorkingHours", typeof(MultiDayWorkingHours))]
    [JsonInheritance("SingleDayWorkingHours", typeof(SingleDayWorkingHours))]
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public partial class WorkingHours 
    {
        /// <summary>Gets or sets the driving time regulation to be observed during route execution.</summary>
        [Newtonsoft.Json.JsonProperty("drivingTimeRegulation", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public DrivingTimeRegulation? DrivingTimeRegulation { get; set; }
    
        /// <summary>Gets or sets the work time directive to be observed during route execution.</summary>
        [Newtonsoft.Json.JsonProperty("workingTimeDirective", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public WorkingTimeDirective? WorkingTimeDirective { get; set; }
    
        /// <summary>Gets or sets the driving time regulation options.</summary>
        [Newtonsoft.Json.JsonProperty("drivingTimeRegulationOptions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DrivingTimeRegulationOptions DrivingTimeRegulationOptions { get; set; }
    
    }
}
