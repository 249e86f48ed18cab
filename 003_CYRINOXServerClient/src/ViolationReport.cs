using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace CYRINO.XServer.Client
{
    [Newtonsoft.Json.JsonConverter(typeof(JsonInheritanceConverter), "$type")]
    [JsonInheritance("TourViolationReport", typeof(TourViolationReport))]
    [JsonInheritance("TripViolationReport", typeof(TripViolationReport))]
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ViolationReport
    {
        [Newtonsoft.Json.JsonProperty("maximumOpeningIntervalExceedance", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? MaximumOpeningIntervalExceedance { get; set; }
    
        [Newtonsoft.Json.JsonProperty("maximumQuantityScenarioExceedance", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<double> MaximumQuantityScenarioExceedance { get; set; }
    
        [Newtonsoft.Json.JsonProperty("vehicleEquipmentViolations", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<string> VehicleEquipmentViolations { get; set; }
    
        [Newtonsoft.Json.JsonProperty("restPositionViolated", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? RestPositionViolated { get; set; }
    
        [Newtonsoft.Json.JsonProperty("customerStopPositionInTripViolated", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? CustomerStopPositionInTripViolated { get; set; }
    
        [Newtonsoft.Json.JsonProperty("tripSectionViolated", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? TripSectionViolated { get; set; }
    
        [Newtonsoft.Json.JsonProperty("mixedLoadingProhibitionsViolations", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<MixedLoadingProhibition> MixedLoadingProhibitionsViolations { get; set; }
    
        [Newtonsoft.Json.JsonProperty("routeViolated", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? RouteViolated { get; set; }
    
        [Newtonsoft.Json.JsonProperty("reachabilityViolated", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? ReachabilityViolated { get; set; }
    
        [Newtonsoft.Json.JsonProperty("compartmentAccessViolated", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? CompartmentAccessViolated { get; set; }
    }

}
