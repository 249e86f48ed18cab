/*
 * Describes a reverse geocoding request: a coordinate pair, plus an optional licence, search
 * distance, country, provider and maximum result count, all bounded by data annotations.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriveVik.GeocoderService.Models.Geocoder
{
	[DataContract]
	public class ReverseGeocodeRequest : IGeocodeDefaultCountry, IGeocodeCountry
	{
		[DataMember]
		[XmlAttribute]
		[DefaultValue(null)]
		[MaxLength(255)]
		public string License { get; set; }

		/// <summary>
		/// The range starts above zero, so a distance that is given must be positive, and null
		/// means no distance was sent.
		/// </summary>
		[DataMember]
		[XmlAttribute]
		[DefaultValue(null)]
		[Range(1e-06, double.MaxValue)]
		public double? Distance { get; set; }

		/// <summary>
		/// This is an explicit interface implementation, so it is reachable only through
		/// IGeocodeDefaultCountry, and it is not a public member that serialisers would write.
		/// </summary>
		string IGeocodeDefaultCountry.DefaultCountry { get; set; }

		[DataMember]
		[XmlAttribute]
		[MaxLength(255)]
		public string Country { get; set; }

		[DataMember]
		[XmlAttribute]
		[DefaultValue(null)]
		[MaxLength(255)]
		public string Provider { get; set; }

		/// <summary>Latitude</summary>
		[DataMember]
		[XmlAttribute]
		[Required]
		[Range(-90d, 90d)]
		public double Lat { get; set; } = double.NaN;

		/// <summary>Longitude</summary>
		[DataMember]
		[XmlAttribute]
		[Required]
		[Range(-180d, 180d)]
		public double Lon { get; set; } = double.NaN;

		/// <summary>Maximum number of results. Default 1.</summary>
		[DataMember]
		[XmlAttribute]
		[Range(0, 1000)]
		[DefaultValue(1)]
		public int MaxResults { get; set; } = 1;
	}
}
