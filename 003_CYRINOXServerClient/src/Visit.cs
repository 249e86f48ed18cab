using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CYRINO.XServer.Client
{
    /// <summary>A visit of an order which is calculated on a particular day.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class Visit
    {
        /// <summary>The date of a particular visit.</summary>
        [Newtonsoft.Json.JsonProperty("visitDate", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        [Newtonsoft.Json.JsonConverter(typeof(DateFormatConverter))]
        public System.DateTimeOffset VisitDate { get; set; }
    
        /// <summary>Service time which is estimated for type of the visit.</summary>
        [Newtonsoft.Json.JsonProperty("serviceTime", Required = Newtonsoft.Json.Required.Always)]
        public double ServiceTime { get; set; }
    
        /// <summary>Unique ID of the order (customer).</summary>
        [Newtonsoft.Json.JsonProperty("orderId", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string OrderId { get; set; }
    
        /// <summary>Number (technical number) of the particular visit. The parameter is a counter for all visits in the planning window.</summary>
        [Newtonsoft.Json.JsonProperty("visitNumber", Required = Newtonsoft.Json.Required.Always)]
        public int VisitNumber { get; set; }
    
        /// <summary>Travel time from one visit to the next (in seconds).</summary>
        [Newtonsoft.Json.JsonProperty("travelTimeToVisit", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? TravelTimeToVisit { get; set; }
    }

}
