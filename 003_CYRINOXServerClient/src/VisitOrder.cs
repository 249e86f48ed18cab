using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace CYRINO.XServer.Client
{
    /// <summary>A specific visit order consists of a location and a service time.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class VisitOrder : Order
    {
        /// <summary>Location of the order.</summary>
        [Newtonsoft.Json.JsonProperty("locationId", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string LocationId { get; set; }
    
        /// <summary>Time needed in the location of the order to perform the service of the order.</summary>
        [Newtonsoft.Json.JsonProperty("serviceTime", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? ServiceTime { get; set; }
    }

}
