using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYRINO.XServer.Client
{
    /// <summary>VisitsResponse</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class VisitsResponse : ResponseBase
    {
        /// <summary>A list of all calculated visits which fulfils the visit restrictions.</summary>
        [Newtonsoft.Json.JsonProperty("visits", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<Visit> Visits { get; set; }
    
        /// <summary>A list of all calculated visit weeks. See detailed information in the visit week data structure.</summary>
        [Newtonsoft.Json.JsonProperty("visitWeeks", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<VisitWeek> VisitWeeks { get; set; }
    
        /// <summary>Visit Ids of Visit Planning Orders which could not be planned.</summary>
        [Newtonsoft.Json.JsonProperty("visitOrderIdsNotPlanned", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<string> VisitOrderIdsNotPlanned { get; set; }
    }

}
