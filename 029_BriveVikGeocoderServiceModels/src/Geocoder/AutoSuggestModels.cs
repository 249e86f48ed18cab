/*
 * Defines the data shapes of an auto-suggest exchange: a request with the typed query plus
 * optional bounding boxes, a center point, a category filter and a result cap, and a response with
 * a status and a list of suggested places. Each type carries DataMember attributes for
 * DataContractSerializer and XmlAttribute or XmlElement attributes for XmlSerializer, so one set
 * of objects serves both formats. The MaxLength, Range and Required attributes feed
 * DataAnnotations validation. The types hold no behaviour of their own.
 */
using BriveVik.Services.GeoJson;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriveVik.GeocoderService.Models.Geocoder
{
    [DataContract()]
    public class AutoSuggestRequest : IGeocodeCountry
    {
        /// <summary>
        /// Required together with MaxLength 255 means validation rejects a null, empty or
        /// whitespace-only query, and also any query longer than 255 characters.
        /// </summary>
        [MaxLength(255), Required, DataMember(), XmlAttribute()]
        public string Query
        {
            get;
            set;
        }

        /// <summary>
        /// Carries only DataMember. XmlSerializer writes it as a child element rather than an
        /// attribute.
        /// </summary>
        [DataMember()]
        public string Country
        {
            get;
            set;
        }

        [MaxLength(255)]
        [DataMember()]
        [XmlAttribute()]
        [DefaultValue(null)]
        public string License { get; set; }

        [MaxLength(10)]
        [DataMember()]
        [XmlAttribute()]
        [DefaultValue(null)]
        public string Language { get; set; }

        /// <summary>
        /// Every box and center coordinate is nullable. RangeAttribute treats null as valid, so an
        /// absent value passes, and only a value that is given must lie in -90..90 for a latitude
        /// or -180..180 for a longitude. DefaultValue(null) lets XmlSerializer leave out the ones
        /// that are not set.
        /// </summary>
        [DataMember, XmlAttribute, Range(-90d, 90d), DefaultValue(null)]
        public double? TopLeftLat { get; set; }

        [DataMember, XmlAttribute, Range(-180d, +180d), DefaultValue(null)]
        public double? TopLeftLon { get; set; }

        [DataMember, XmlAttribute, Range(-90d, 90d), DefaultValue(null)]
        public double? BottomRightLat { get; set; }

        [DataMember, XmlAttribute, Range(-180d, +180d), DefaultValue(null)]
        public double? BottomRightLon { get; set; }

        /// <summary>
        /// This is a second box in the same corner form as TopLeft and BottomRight. Nothing in this
        /// class ties the two boxes together, so each coordinate is validated on its own.
        /// </summary>
        [DataMember, XmlAttribute, Range(-90d, 90d), DefaultValue(null)]
        public double? PreferredTopLeftLat { get; set; }

        [DataMember, XmlAttribute, Range(-180d, +180d), DefaultValue(null)]
        public double? PreferredTopLeftLon { get; set; }

        [DataMember, XmlAttribute, Range(-90d, 90d), DefaultValue(null)]
        public double? PreferredBottomRightLat { get; set; }

        [DataMember, XmlAttribute, Range(-180d, +180d), DefaultValue(null)]
        public double? PreferredBottomRightLon { get; set; }

        [DataMember, XmlAttribute, Range(-90d, 90d), DefaultValue(null)]
        public double? CenterLat { get; set; }

        [DataMember, XmlAttribute, Range(-180d, +180d), DefaultValue(null)]
        public double? CenterLon { get; set; }

        [MaxLength(255)]
        [DataMember()]
        [XmlAttribute()]
        [DefaultValue(null)]
        public string Provider { get; set; }

        /// <summary>
        /// The initializer and DefaultValue both use Default, so XmlSerializer leaves the attribute
        /// out while the value is unchanged.
        /// </summary>
        [DataMember()]
        [XmlAttribute()]
        [DefaultValue(AutoSuggestCategories.Default)]
        public AutoSuggestCategories Categories { get; set; } = AutoSuggestCategories.Default;

        /// <summary>
        /// The value starts at 5, which matches DefaultValue(5), so XmlSerializer omits an
        /// unchanged 5. Range(0, 20) accepts 0 and 20 and rejects 21, and a null passes validation.
        /// </summary>
        [DataMember()]
        [XmlAttribute()]
        [DefaultValue(5), Range(0, 20)]
        public int? MaxResults { get; set; } = 5;
    }

    [DataContract()]
    public class AutoSuggestResponse
    {
        [DataMember(IsRequired = true)]
        [XmlAttribute()]
        public GeocoderStatus Status { get; set; }

        /// <summary>
        /// The list starts empty, so a response with no suggestions writes zero elements rather
        /// than null. XmlElement on a list writes each item as its own QueryResults element with no
        /// wrapper, and the data contract names the member queryresults.
        /// </summary>
        [DataMember(Name = "queryresults")]
        [XmlElement(ElementName = "QueryResults", IsNullable = false)]
        public List<AutoSuggestResultItem> Items { get; set; } = new List<AutoSuggestResultItem>();
    }


    [DataContract()]
    public class AutoSuggestResultItem
    {
        [DataMember()]
        [XmlAttribute()]
        [MaxLength(256)]
        public string Caption { get; set; }

        [DataMember()]
        [XmlAttribute()]
        [MaxLength(256)]
        public string Street { get; set; }

        [DataMember()]
        [XmlAttribute()]
        [MaxLength(256)]
        public string Postal { get; set; }

        [DataMember()]
        [XmlAttribute()]
        [MaxLength(256)]
        public string City { get; set; }

        [DataMember()]
        [XmlAttribute()]
        [MaxLength(256)]
        public string District { get; set; }

        [DataMember()]
        [XmlAttribute()]
        [MaxLength(256)]
        public string Country { get; set; }

        /// <summary>
        /// Lat and Lon are not nullable, so an unset point reads as 0,0 and still passes its Range
        /// check.
        /// </summary>
        [DataMember()]
        [XmlAttribute()]
        [Range(-90d, 90d)]
        public double Lat { get; set; }

        [DataMember()]
        [XmlAttribute()]
        [Range(-180d, +180d)]
        public double Lon { get; set; }

        /// <summary>
        /// The box edges are declared in the order West, South, North, East. DataContractSerializer
        /// orders members that have no Order by name, so data-contract output lists them
        /// alphabetically and not in this order.
        /// </summary>
        [DataMember()]
        [XmlAttribute()]
        [Range(-180d, +180d)]
        public double BoundingBoxWest { get; set; }

        [DataMember()]
        [XmlAttribute()]
        [Range(-90d, 90d)]
        public double BoundingBoxSouth { get; set; }

        [DataMember()]
        [XmlAttribute()]
        [Range(-90d, 90d)]
        public double BoundingBoxNorth { get; set; }

        [DataMember()]
        [XmlAttribute()]
        [Range(-180d, +180d)]
        public double BoundingBoxEast { get; set; }

        [XmlAttribute()]
        [DataMember()]
        public string Quality { get; set; }

        [XmlAttribute()]
        [DataMember()]
        public AutoSuggestCategories Category { get; set; }

        [XmlAttribute()]
        [DataMember()]
        public LocationPrecision Precision { get; set; }
    }
}
