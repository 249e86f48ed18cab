/*
 * Holds one geocoding hit: its address parts, coordinates, precision, quality and any extra
 * attributes. Because it implements IXmlSerializable, XmlSerializer calls ReadXml and WriteXml
 * instead of using the member attributes. WriteXml puts every field on the element as an
 * attribute, and ReadXml reads them back, keeping unrecognised attribute names in Properties so
 * they survive a round trip. Label builds a display string through AddressToString.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BriveVik.GeocoderService.Models.Geocoder
{
	[DataContract]
	public class GeocoderResponseResultItem : IXmlSerializable
	{
		#region Properties

		[DataMember]
		[XmlAttribute]
		public string Street;

		[DataMember]
		[XmlAttribute]
		public string Housenumber;

		[DataMember]
		[XmlAttribute]
		public string Postal;

		[DataMember]
		[XmlAttribute]
		public string City;

		[DataMember]
		[XmlAttribute]
		public string Country;

		[DataMember]
		[XmlAttribute]
		public string District;

		[DataMember]
		[XmlAttribute]
		public double Lat { get; set; }

		[DataMember]
		[XmlAttribute]
		public double Lon { get; set; }

		[DataMember]
		[XmlAttribute]
		public LocationPrecision Precision { get; set; }

		[DataMember]
		[XmlAttribute]
		public string Quality { get; set; }

		/// <summary>
		/// The dictionary is created with the object and can't be replaced, so ReadXml adds to it
		/// directly, and WriteXml writes each key as an attribute name.
		/// </summary>
		[DataMember]
		[XmlAttribute]
		public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();

		public string Label => AddressToString(Street, Housenumber, Postal, City, Country);

		#endregion

		/// <summary>
		/// Converts an address to an address string.
		/// </summary>
		public static string AddressToString(string strasse, string hausnummer, string plz, string ort, string country)
		{
			// Each non-blank part is added, with a separator only when text already comes before
			// it: a space before the house number and city, and a comma before the postal code and
			// country. For example, "Main St", "5", "12345", "Town" and null give "Main St 5,
			// 12345 Town", and with a blank street they give "5, 12345 Town".
			string sAdr = "";
			if (!string.IsNullOrWhiteSpace(strasse))
			{
				sAdr += strasse;
			}

			if (!string.IsNullOrWhiteSpace(hausnummer))
			{
				sAdr += (sAdr.Length > 0 ? " " : "") + hausnummer;
			}

			if (!string.IsNullOrWhiteSpace(plz))
			{
				sAdr += (sAdr.Length > 0 ? ", " : "") + plz;
			}

			if (!string.IsNullOrWhiteSpace(ort))
			{
				sAdr += (sAdr.Length > 0 ? " " : "") + ort;
			}

			if (!string.IsNullOrWhiteSpace(country))
			{
				sAdr += (sAdr.Length > 0 ? ", " : "") + country;
			}

			return sAdr;
		}

		#region IXmlSerializable Members

		public XmlSchema GetSchema() => null;

		public void ReadXml(XmlReader reader)
		{
			// Only attributes are visited. Precision changes only when its value parses as an
			// invariant integer, and otherwise it keeps its previous value.
			while (reader.MoveToNextAttribute())
			{
				switch (reader.Name)
				{
					case nameof(Street):
						Street = reader.Value;
						break;
					case nameof(Housenumber):
						Housenumber = reader.Value;
						break;
					case nameof(Postal):
						Postal = reader.Value;
						break;
					case nameof(City):
						City = reader.Value;
						break;
					case nameof(Country):
						Country = reader.Value;
						break;
					case nameof(District):
						District = reader.Value;
						break;
					case nameof(Quality):
						Quality = reader.Value;
						break;
					case nameof(Precision):
						int precision;
						if (int.TryParse(reader.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out precision))
						{
							Precision = (LocationPrecision) precision;
						}

						break;
					case nameof(Lat):
						string val = reader.Value;
						if (string.IsNullOrEmpty(val))
						{
							continue;
						}

						Lat = XmlConvert.ToDouble(val);
						break;
					case nameof(Lon):
						string val2 = reader.Value;
						if (string.IsNullOrEmpty(val2))
						{
							continue;
						}

						Lon = XmlConvert.ToDouble(val2);
						break;
					default:
						// Unknown attributes are kept in Properties, so WriteXml writes them back
						// out on a round trip. Namespace declarations are not properties.
						if (reader.Prefix != "xmlns" && reader.Name != "xmlns")
							Properties[reader.Name] = reader.Value;
						break;
				}
			}

			// Read from an attribute position moves past the element's start tag, so for an empty
			// element the caller's reader carries on after this item.
			reader.Read();
		}

		public void WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString(nameof(Street), Street);
			writer.WriteAttributeString(nameof(Housenumber), Housenumber);
			writer.WriteAttributeString(nameof(Postal), Postal);
			writer.WriteAttributeString(nameof(City), City);
			writer.WriteAttributeString(nameof(Country), Country);
			writer.WriteAttributeString(nameof(District), District);
			// The integer and XmlConvert forms keep the text culture-invariant, which matches what
			// ReadXml parses back.
			writer.WriteAttributeString(nameof(Precision), XmlConvert.ToString((int) Precision));
			writer.WriteAttributeString(nameof(Quality), Quality);
			writer.WriteAttributeString(nameof(Lat), XmlConvert.ToString(Lat));
			writer.WriteAttributeString(nameof(Lon), XmlConvert.ToString(Lon));

			if (Properties.Count > 0)
			{
				foreach (var item in Properties)
				{
					writer.WriteAttributeString(item.Key, item.Value);
				}
			}
		}

		#endregion
	}
}
