using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CYRINO.XServer.Client
{
    /// <summary>Contains all visits of a particular day.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class VisitDay
    {
        /// <summary>Date of the particular visit day.</summary>
        [Newtonsoft.Json.JsonProperty("visitDate", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(DateFormatConverter))]
        public System.DateTimeOffset? VisitDate { get; set; }
    
        /// <summary>StartIndex of the particular visit day.</summary>
        [Newtonsoft.Json.JsonProperty("startIndex", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? StartIndex { get; set; }
    
        /// <summary>EndIndex of the particular visit day.</summary>
        [Newtonsoft.Json.JsonProperty("endIndex", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int? EndIndex { get; set; }
    
        /// <summary>Travel time of all visits of the day (in seconds).</summary>
        [Newtonsoft.Json.JsonProperty("travelTime", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? TravelTime { get; set; }
    
        /// <summary>Service time of all visits of the day (in seconds).</summary>
        [Newtonsoft.Json.JsonProperty("serviceTime", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? ServiceTime { get; set; }
    
        /// <summary>The travel time behind the end of the last visit of the day in seconds.</summary>
        [Newtonsoft.Json.JsonProperty("travelTimeAfterLastVisit", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? TravelTimeAfterLastVisit { get; set; }
    
        /// <summary>For this day, can the location be overnight stayed.</summary>
        [Newtonsoft.Json.JsonProperty("overnightStay", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? OvernightStay { get; set; }
    
        /// <summary>If an overnight stay is made then the Id of the specified hotel location for the day.</summary>
        [Newtonsoft.Json.JsonProperty("hotelId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string HotelId { get; set; }
    }

}
