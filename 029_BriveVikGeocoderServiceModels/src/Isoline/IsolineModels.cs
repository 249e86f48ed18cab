/*
 * Defines the isoline request and response. The request is a center point with a transport mode
 * and a range of a chosen type, and the response carries an ID, a status and a MultiPolygon
 * geometry. Both use data-contract and XML attributes. The request is also checked by the
 * class-level IsolineRangeValidator, alongside the annotations on its properties.
 */
using BriveVik.GeocoderService.Models.Common.Transportation;
using BriveVik.Services.GeoJson;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriveVik.GeocoderService.Models.Isoline
{
    [DataContract()]
    [IsolineRangeValidator]
    public class IsolineRequest
    {
        [DataMember()]
        [MaxLength(255)]
        [XmlAttribute()]
        public string License { get; set; }

        /// <summary>
        /// ID has no DataMember, so only XmlSerializer carries it. Each new instance gets a fresh
        /// GUID string, which a supplied value overwrites.
        /// </summary>
        [MaxLength(255), Required]
        [XmlAttribute()]
        public string ID { get; set; } = Guid.NewGuid().ToString();

        [DataMember()]
        [XmlAttribute()]
        [DefaultValue("Car")]
        public string TransportMode { get; set; } = "Car";

        [DataMember(IsRequired = true), XmlAttribute()]
        [Range(-90d, +90d)]
        public double CenterLat { get; set; }

        [DataMember(IsRequired = true), XmlAttribute()]
        [Range(-180d, +180d)]
        public double CenterLon { get; set; }

        /// <summary>
        /// DefaultValue does not assign the property. It only lets XmlSerializer leave the
        /// attribute out when the value equals Distance.
        /// </summary>
        [DataMember()]
        [XmlAttribute()]
        [DefaultValue(RangeTypes.Distance)]
        public RangeTypes RangeType { get; set; }

        /// <summary>
        /// The range accepts 0 and any positive value up to infinity, so only negative values fail.
        /// </summary>
        [DataMember()]
        [XmlAttribute()]
        [Range(0d, double.PositiveInfinity)]
        public double Range { get; set; }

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
    public class IsolineResponse
    {
        [DataMember(IsRequired = true)]
        [XmlAttribute()]
        public string ID { get; set; }

        /// <summary>
        /// Status is required and is written even when it holds the enum's default value.
        /// </summary>
        [DataMember(IsRequired = true, EmitDefaultValue = true)]
        [XmlAttribute()]
        public IsolineResponseStates Status { get; set; }

        [DataMember()]
        [XmlElement(ElementName = "Geometry")]
        public MultiPolygon Geometry { get; set; }
    }
}
