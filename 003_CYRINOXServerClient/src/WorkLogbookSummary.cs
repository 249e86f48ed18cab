namespace CYRINO.XServer.Client
{
    #pragma warning disable // Disable all warnings

    /// <summary>Describes details about working time to be considered for a stop. Contains information about legal restrictions like driving or working times.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public partial class WorkLogbookSummary 
    {
        /// <summary>Gets or sets start time of the driver's regulated working day. RFC 3339.</summary>
        [Newtonsoft.Json.JsonProperty("lastTimeTheDriverWorked", Required = Newtonsoft.Json.Required.AllowNull)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public System.DateTimeOffset LastTimeTheDriverWorked { get; set; }

        /// <summary>Gets or sets the information regarding the driving time and rest time.</summary>
        [Newtonsoft.Json.JsonProperty("drivingTimeRegulationLogbookSummary", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DrivingTimeRegulationLogbookSummary DrivingTimeRegulationLogbookSummary { get; set; }
    
        /// <summary>Gets or sets the information regarding the EU working time directive.</summary>
        [Newtonsoft.Json.JsonProperty("workingTimeDirectiveLogbookSummary", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public WorkingTimeDirectiveLogbookSummary WorkingTimeDirectiveLogbookSummary { get; set; }
    
        /// <summary>Gets or sets the information regarding a configurable work time limit.</summary>
        [Newtonsoft.Json.JsonProperty("configurableWorkingHoursLogbookSummary", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ConfigurableWorkingHoursLogbookSummary ConfigurableWorkingHoursLogbookSummary { get; set; }
    
    }
}
