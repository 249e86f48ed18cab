using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriveVik.Services.Api.Geocoder.Model
{
    /// <summary>
    /// Anfrage auf eine Reverse Geocoder Suche.
    /// </summary>
    [DataContract]
    public class ReverseGeocodeRequest : IGeocodeDefaultCountry, IGeocodeCountry
    {
        [MaxLength(255)]
        [DataMember]
        [XmlAttribute]
        public string? License { get; set; }

        /// <summary>
        /// When Distance is given, it must be strictly positive. Null means not set, and Range does
        /// not reject null.
        /// </summary>
        [DataMember]
        [Range(1e-06, double.MaxValue)]
        [XmlAttribute]
        public double? Distance { get; set; } = null;

        /// <summary>
        /// The explicit implementation has no DataMember and is not public, so it is never
        /// serialized. It is reachable only through IGeocodeDefaultCountry.
        /// </summary>
        string? IGeocodeDefaultCountry.DefaultCountry { get; set; } = null;

        [DataMember]
        [MaxLength(255)]
        [XmlAttribute]
        public string? Country { get; set; } = null;

        [MaxLength(255)]
        [DataMember]
        [XmlAttribute]
        public string? Provider { get; set; } = null;

        /// <summary>
        /// Breite der zu suchenden Koordinate. -90 bis +90. Nicht-finite Zahlen sind ungültig.
        /// </summary>
        [DataMember]
        [Required]
        [Range(-90d, 90d)]
        [XmlAttribute]
        public double Lat { get; set; } = double.NaN;

        /// <summary>
        /// Länge der zu suchenden Koordinate. -180 bis +180. Nicht-finite Zahlen sind ungültig.
        /// </summary>
        [DataMember]
        [Required]
        [Range(-180d, 180d)]
        [XmlAttribute]
        public double Lon { get; set; } = double.NaN;

        /// <summary>
        /// Allows 0 to 1000 results and defaults to 1, a wider limit than the single-line request.
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [Range(0, 1000)]
        public int MaxResults { get; set; } = 1;
    }
}
