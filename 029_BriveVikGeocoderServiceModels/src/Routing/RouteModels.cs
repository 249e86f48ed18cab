/*
 * Defines the routing request and response shapes. The request has required start and end
 * coordinates, optional waypoints and a profile, a detail level and an ID. The response lists
 * routes, each with a duration, a distance and a line geometry. Attributes let both
 * DataContractSerializer and XmlSerializer handle these types, and DataAnnotations check the
 * length of ID and the other strings.
 */
using BriveVik.GeocoderService.Models.Common;
using BriveVik.GeocoderService.Models.Common.Transportation;
using BriveVik.Services.GeoJson;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriveVik.GeocoderService.Models.Routing
{
    [DataContract()]
    public class RouteRequest
    {
        [DataMember()]
        [MaxLength(255)]
        [XmlAttribute()]
        public string License { get; set; }

        [DataMember()]
        [XmlAttribute()]
        [DefaultValue(RouteDetails.Summary)]
        public RouteDetails Details { get; set; }

        /// <summary>
        /// Start and End are IsRequired in the data contract, so a data-contract payload that lacks
        /// either one fails to deserialize. XmlSerializer does not apply this check.
        /// </summary>
        [DataMember(IsRequired = true), XmlElement()]
        public Coordinate Start { get; set; }

        [DataMember(IsRequired = true), XmlElement()]
        public Coordinate End { get; set; }

        /// <summary>
        /// XmlElement on an array writes each waypoint as its own Waypoints element with no
        /// wrapper, and a null array writes nothing.
        /// </summary>
        [DataMember(IsRequired = false), XmlElement()]
        public Coordinate[] Waypoints { get; set; }

        [DataMember(IsRequired = false), XmlElement(ElementName = "Profile")]
        public Profile Profile { get; set; }

        /// <summary>
        /// Gets or sets unique request ID.
        /// </summary>
        [MaxLength(255), Required]
        [XmlAttribute()]
        public string ID { get; set; } = Guid.NewGuid().ToString();

        [DataMember(EmitDefaultValue = true)]
        [XmlAttribute()]
        [DefaultValue(false)]
        public bool DebugMode { get; set; }

        [MaxLength(255)]
        [DataMember()]
        [XmlAttribute()]
        [DefaultValue(null)]
        public string Provider { get; set; }

    }

    [DataContract()]
    public class RouteResponse
    {
        [DataMember(IsRequired = true)]
        [XmlAttribute()]
        public string ID { get; set; }

        /// <summary>
        /// Status is required and is written even when it holds the enum's default value.
        /// </summary>
        [DataMember(IsRequired = true, EmitDefaultValue = true)]
        [XmlAttribute()]
        public RouteResponseStates Status { get; set; }

        /// <summary>
        /// The list starts empty, so a response with no routes writes no Routes elements.
        /// </summary>
        [DataMember()]
        [XmlElement(ElementName = "Routes")]
        public List<RouteResponseItem> Routes { get; set; } = new List<RouteResponseItem>();
    }

    [DataContract()]
    public class RouteResponseItem
    {
        /// <summary>
        /// Duration and Distance are required plain doubles, and these models fix no unit for
        /// either of them.
        /// </summary>
        [DataMember(IsRequired = true)]
        [XmlAttribute()]
        public double Duration { get; set; }

        [DataMember(IsRequired = true)]
        [XmlAttribute()]
        public double Distance { get; set; }

        [DataMember()]
        [XmlElement(ElementName = "Geometry")]
        public MultiLineString Geometry { get; set; }
    }
}
