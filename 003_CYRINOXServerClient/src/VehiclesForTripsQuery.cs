using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace CYRINO.XServer.Client
{
    /// <summary>Contains the information regarding the queried vehicles for trips. Contains the trip ids\nfor which the query is performed as well as the target vehicle ids that define\nthe scope. Use this, if you want to answer the question: "Which vehicles can execute\nthe trip queries from within the target vehicle queries."</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class VehiclesForTripsQuery : ChangeToursProposalsQuery
    {
        /// <summary>Contains the ids of the trips for which we want to know\nthe vehicles which can execute them.</summary>
        [Newtonsoft.Json.JsonProperty("tripIds", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<string> TripIds { get; set; }
    
        /// <summary>Contains the ids of the vehicles for which\nwe want to answer if they can execute the requested trips</summary>
        [Newtonsoft.Json.JsonProperty("targetVehicleIds", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<string> TargetVehicleIds { get; set; }
    }

}
