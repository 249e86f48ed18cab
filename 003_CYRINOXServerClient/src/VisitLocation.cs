using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace CYRINO.XServer.Client
{
    /// <summary>A location of a visit sequence.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class VisitLocation
    {
        /// <summary>The unique identifier of a visit location.</summary>
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }
    }
}
