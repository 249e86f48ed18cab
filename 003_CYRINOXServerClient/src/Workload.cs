namespace CYRINO.XServer.Client
{
    #pragma warning disable // Disable all warnings

    /// <summary>Describes the parameters to be considered for preparation and execution of the workload optimization.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public partial class Workload 
    {
        /// <summary>Gets or sets the weight of the order score that can be collected for visiting a particular stop. Higher weight values make it more likely that a particular order is included in the planning result. Optional, defaults to 1.</summary>
        [Newtonsoft.Json.JsonProperty("orderScoreWeight", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? OrderScoreWeight { get; set; }
    
        /// <summary>Gets or sets the number of perturbed starting solutions. Optional, defaults to 3.</summary>
        [Newtonsoft.Json.JsonProperty("numberOfStarts", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? NumberOfStarts { get; set; }
    
        /// <summary>Gets or sets the time limit in seconds for the solver to spend on each perturbed starting solution. Optional, defaults to 20 seconds.</summary>
        [Newtonsoft.Json.JsonProperty("solverTimeLimitPerStart", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? SolverTimeLimitPerStart { get; set; }
    
        /// <summary>Gets or sets the number of nearest neighbor candidates to consider for each visit in the neighborhood. Optional, defaults to 5.</summary>
        [Newtonsoft.Json.JsonProperty("numberOfNearestNeighbors", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? NumberOfNearestNeighbors { get; set; }
    
    }
}
