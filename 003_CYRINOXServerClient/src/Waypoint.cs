namespace CYRINO.XServer.Client
{
    #pragma warning disable // Disable all warnings

    /// <summary>Describes a point in space by its geographic coordinates, and the time it takes to travel to its nearest link, refer to remarks for more information.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public partial class Waypoint 
    {
        /// <summary>Gets or sets the name of the waypoint. This should be unique within the namespace. Optional, llows empty string. Defaults to the coordinates formatted as a string.</summary>
        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; }
    
        /// <summary>Gets or sets the Alpha-3 country code. Optional.</summary>
        [Newtonsoft.Json.JsonProperty("country", Required = Newtonsoft.Json.Required.AllowNull)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Country { get; set; }
    
        /// <summary>Gets or sets the distance in meters from the waypoint to the nearest link, as the crow flies.</summary>
        [Newtonsoft.Json.JsonProperty("linkDistance", Required = Newtonsoft.Json.Required.AllowNull)]
        public double LinkDistance { get; set; }
    
        /// <summary>Gets or sets the travel time in minutes along the link to its connected node at default speed or speed limit, given that the travel begins at the specified waypoint. Beware that the travel time may be unidirectional if there are one-way roads involved.</summary>
        [Newtonsoft.Json.JsonProperty("linkTravelTime", Required = Newtonsoft.Json.Required.AllowNull)]
        public double LinkTravelTime { get; set; }
    
        /// <summary>Gets or sets the index of the node if the waypoint coincides with a node. Specify this only if you refer to a node of a predefined osm-3s network.</summary>
        [Newtonsoft.Json.JsonProperty("nodeIndex", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? NodeIndex { get; set; }
    
        /// <summary>Gets or sets the linked waypoint.</summary>
        [Newtonsoft.Json.JsonProperty("linkedCoordinate", Required = Newtonsoft.Json.Required.AllowNull)]
        [System.ComponentModel.DataAnnotations.Required]
        public Coordinate LinkedCoordinate { get; set; } = new Coordinate();
    
        /// <summary>Gets or sets the specified waypoint.</summary>
        [Newtonsoft.Json.JsonProperty("referenceCoordinate", Required = Newtonsoft.Json.Required.AllowNull)]
        [System.ComponentModel.DataAnnotations.Required]
        public Coordinate ReferenceCoordinate { get; set; } = new Coordinate();
    
    }
}
