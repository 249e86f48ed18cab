/*
 * Carries a transport mode and range type for serialisation; XmlSerializer leaves out any value
 * equal to its declared DefaultValue.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriveVik.GeocoderService.Models.Common.Transportation
{
	[DataContract]
	public class Profile
	{
		[DataMember]
		[XmlAttribute]
		[DefaultValue("Car")]
		public string TransportMode { get; set; } = "Car";

		[DataMember]
		[XmlAttribute]
		[DefaultValue(RangeTypes.Distance)]
		public RangeTypes RangeType { get; set; }
	}
}
