using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYRINO.XServer.Client
{
    /// <summary>Contains the planning result for a particular week. Visit days are ordered by day ascending.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class VisitWeek
    {
        /// <summary>VisitDays of a particular week.</summary>
        [Newtonsoft.Json.JsonProperty("visitDays", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<VisitDay> VisitDays { get; set; }
    
        /// <summary>VisitOrderIds which are forbidden to plan and therefore skipped.</summary>
        [Newtonsoft.Json.JsonProperty("visitOrderIdsSkipped", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<string> VisitOrderIdsSkipped { get; set; }
    
        /// <summary>The total weekly travel time (in seconds).</summary>
        [Newtonsoft.Json.JsonProperty("travelTime", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? TravelTime { get; set; }
    
        /// <summary>The total weekly service time (in seconds).</summary>
        [Newtonsoft.Json.JsonProperty("serviceTime", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? ServiceTime { get; set; }
    }

}
