using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace CYRINO.XServer.Client
{
    /// <summary>A visit planning order consists of visit relevant information. Use this object in visit planning instead of orders.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class VisitPlanningOrder
    {
        /// <summary>Identifier for the visit planning order.</summary>
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Id { get; set; }
    
        /// <summary>Identifier for the visit planning location.</summary>
        [Newtonsoft.Json.JsonProperty("locationId", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string LocationId { get; set; }
    
        /// <summary>The required number of weeks between two consecutive visits. In addition, the maximum turn around days and variations between the visits can be controlled.</summary>
        [Newtonsoft.Json.JsonProperty("visitRhythmInWeeks", Required = Newtonsoft.Json.Required.Always)]
        public int VisitRhythmInWeeks { get; set; }
    
        /// <summary>Number of visits to be carried out per week.</summary>
        [Newtonsoft.Json.JsonProperty("numberOfVisitsPerWeek", Required = Newtonsoft.Json.Required.Always)]
        public int NumberOfVisitsPerWeek { get; set; }
    
        /// <summary>The visit pattern options are taken into account during calculation.\nVisit pattern options are dynamic VR that are bound\nto the respective order and can be overwritten there.</summary>
        [Newtonsoft.Json.JsonProperty("visitPatternOptions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public VisitPatternOptions VisitPatternOptions { get; set; }
    
        /// <summary>The earliest week when the first visit of the cycle may happen.</summary>
        [Newtonsoft.Json.JsonProperty("weekOfPossibleFirstVisit", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? WeekOfPossibleFirstVisit { get; set; }
    
        /// <summary>The latest week when the last visit of the cycle may happen.</summary>
        [Newtonsoft.Json.JsonProperty("weekOfPossibleLastVisit", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? WeekOfPossibleLastVisit { get; set; }
    
        /// <summary>Different service times for different visit types of an order.</summary>
        [Newtonsoft.Json.JsonProperty("serviceTimes", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<double> ServiceTimes { get; set; }
    
        /// <summary>The score of the visit planning order currently in progress.</summary>
        [Newtonsoft.Json.JsonProperty("score", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? Score { get; set; }
    }

}
