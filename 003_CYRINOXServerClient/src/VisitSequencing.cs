using Newtonsoft.Json;

namespace CYRINO.XServer.Client
{
    /// <summary>A visit sequencing definition with its optimization settings.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class VisitSequencing
    {
        /// <summary>Specifies the approximation tolerance for the optimization procedure.\nBy default, the value is set to 0.05, which will generate a high-quality\nsolution. By specifying a lower value, the optimization will end earlier\nbut may provide a solution of lower quality. Conversely, a higher parameter\nvalue might cause the optimization to take a longer time, while the\nsolution may be improved.</summary>
        [Newtonsoft.Json.JsonProperty("approximationTolerance", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? ApproximationTolerance { get; set; }
    
        /// <summary>Enables preprocessing of the visit planning to enhance the\nplanning result.</summary>
        [Newtonsoft.Json.JsonProperty("performPreprocessingStep", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? PerformPreprocessingStep { get; set; }
    }

}
