/*
 * Adds a score to a geocoding hit, and its XML goes through the inherited ReadXml and WriteXml.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriveVik.GeocoderService.Models.Geocoder
{
	[DataContract]
	public class ReverseGeocodeResponseResultItem : GeocoderResponseResultItem
	{
		[DataMember]
		[XmlAttribute]
		public double Score { get; set; }
	}
}
