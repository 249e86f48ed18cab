/*
 * Describes one supported pairing of transport mode and range type, with the mode starting as Car.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriveVik.GeocoderService.Models.Common.Transportation
{
	[DataContract]
	public class SupportedTransportationItem
	{
		[DataMember]
		[XmlAttribute]
		public string TransportMode { get; set; } = "Car";

		[DataMember]
		[XmlAttribute]
		public RangeTypes RangeType { get; set; }
	}
}
