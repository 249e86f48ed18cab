using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace CYRINO.XServer.Client
{
    /// <summary>VisitPatternOptions</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class VisitPatternOptions
    {
        /// <summary>The visit pattern options are taken into account during calculation.
        /// Visit pattern options are dynamic visit restrictions that are bound
        /// to the respective visit planning order and must be specified there.
        /// If this property is not given, the option property of the respective visit planning
        /// order will be used.
        /// If this parameter is specified
        /// it will override the visit planning order visit pattern options.</summary>
        [Newtonsoft.Json.JsonProperty("visitPatterns", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<Week> VisitPatterns { get; set; }
    
        /// <summary>Specifies whether the engine chooses the best scoring visit pattern per customer.
        /// The default value is defined in the respective visit planning order and the visitPatternOptions
        /// will override all customer defined definitions.</summary>
        [Newtonsoft.Json.JsonProperty("flexibleChoiceOfVisitPatterns", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? FlexibleChoiceOfVisitPatterns { get; set; }
    
        /// <summary>The threshold for the maximum number of allowed visit pattern deviations. If this parameter is set, a visit pattern based on rhythmicity and the number of visits per week should be used.
        /// If a visit pattern cannot be applied it is counted as a deviation from the visit pattern.
        /// This parameter limits the number of deviations.
        /// The default value is defined in the respective visit planning order and will be overwritten by the parameter value if it is set here.</summary>
        [Newtonsoft.Json.JsonProperty("maximumNumberOfVisitPatternDeviations", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? MaximumNumberOfVisitPatternDeviations { get; set; }
    
        /// <summary>A list of visit days that are forbidden for this order regardless of visit patterns scoring.</summary>
        [Newtonsoft.Json.JsonProperty("forbiddenVisitDays", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<System.DateTimeOffset> ForbiddenVisitDays { get; set; }
    
        /// <summary>The first visit day is valid for visit frequency greater 1. If the parameter is set the first visit for the order will be performed at the specified day. All other visit pattern weeks are determined accordingly.</summary>
        [Newtonsoft.Json.JsonProperty("firstVisitDay", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(DateFormatConverter))]
        public System.DateTimeOffset? FirstVisitDay { get; set; }
    }

}
