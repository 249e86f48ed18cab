using Newtonsoft.Json;

namespace CYRINO.XServer.Client
{
    /// <summary>A visit planning which contains information about the planning target.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class VisitPlanning
    {
        /// <summary>Specifies whether overnight stays are taken into account for\nroute planning.\nThe default value is taken from the visit planning orders,\nwhere the specification can differ per visit planning order.\nIf this parameter is specified,\nit will be used for the entire visit planning calculation.</summary>
        [Newtonsoft.Json.JsonProperty("overnightStay", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public OvernightStay OvernightStay { get; set; }
    
        /// <summary>Workload-dependent balancing algorithms for visit plans.</summary>
        [Newtonsoft.Json.JsonProperty("workloadBalancing", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public WorkloadBalancing WorkloadBalancing { get; set; }
    
        /// <summary>The balancing target for the visit plan workload.</summary>
        [Newtonsoft.Json.JsonProperty("workload", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Workload Workload { get; set; }
    
        /// <summary>Specifies the compactness level of a visit sequence.\nThe allowed range of values is 0 (visit sequence is not compact)\nto 100 (visit sequence is most compact).</summary>
        [Newtonsoft.Json.JsonProperty("compactnessLevel", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? CompactnessLevel { get; set; }
    
        /// <summary>Weight for whether closely located stops of a visit sequence\nshould lie on the same day.\nThe default value is 1.</summary>
        [Newtonsoft.Json.JsonProperty("dailyDistanceWeight", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? DailyDistanceWeight { get; set; }
    
        /// <summary>Weight for whether closely located stops of a visit sequence\nshould lie in the same week.\nThe default value is 1.</summary>
        [Newtonsoft.Json.JsonProperty("weeklyDistanceWeight", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? WeeklyDistanceWeight { get; set; }
    
        /// <summary>Specifies the approximation tolerance for the optimization procedure.\nBy default, the value is set to 0.05, which will generate a high-quality\nsolution. By specifying a lower value, the optimization will end earlier\nbut may provide a solution of lower quality. Conversely, a higher parameter\nvalue might cause the optimization to take a longer time, while the\nsolution may be improved.</summary>
        [Newtonsoft.Json.JsonProperty("approximationTolerance", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? ApproximationTolerance { get; set; }
    
        /// <summary>Enables preprocessing of the visit planning to enhance the\nplanning result.</summary>
        [Newtonsoft.Json.JsonProperty("performPreprocessingStep", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? PerformPreprocessingStep { get; set; }
    
        /// <summary>Specifies the maximum number of iterations to iterate\nover the visit planning problem.</summary>
        [Newtonsoft.Json.JsonProperty("maximumNumberOfIterations", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? MaximumNumberOfIterations { get; set; }
    
        /// <summary>Defines the criterion for termination: The optimization\nstops if the objective value provided by the current iteration is not\nbetter than the objective value of the previous iteration by more then\nthe fraction provided by the parameter. Thus, a very small value will\nallow only for a very small improvement before the optimization is\nterminated. Conversely, higher values make the minimal improvement of\nthe objective value required for increasing the iteration count bigger.</summary>
        [Newtonsoft.Json.JsonProperty("minimumRelativeImprovement", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? MinimumRelativeImprovement { get; set; }
    }

}
