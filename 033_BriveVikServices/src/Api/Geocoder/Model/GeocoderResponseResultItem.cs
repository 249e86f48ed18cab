/*
 * One geocoder hit: address parts, position, precision, quality and any extra attributes. For XML
 * it uses its own IXmlSerializable code in place of the attribute-driven layout. That code writes
 * every field as an attribute of a single element and reads the attributes back by name. Unknown
 * attributes are routed into Properties so they survive a round trip. Label is computed from the
 * address parts through AddressToString and is not serialized itself.
 */
#nullable enable

using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Services.Api.Common.Geometry;

namespace BriveVik.Services.Api.Geocoder.Model
{
    /// <summary>
    /// Basisklasse für die Einträge
    /// </summary>
    [DataContract]
    public class GeocoderResponseResultItem : IXmlSerializable
    {
        [DataMember]
        [XmlAttribute]
        public string? Street;

        [DataMember]
        [XmlAttribute]
        public string? Housenumber;

        [DataMember]
        [XmlAttribute]
        public string? Postal;

        [DataMember]
        [XmlAttribute]
        public string? City;

        [DataMember]
        [XmlAttribute]
        public string? Country;

        [DataMember]
        [XmlAttribute]
        public string? District;

        [DataMember]
        [XmlAttribute]
        public double Lat { get; set; }

        [DataMember]
        [XmlAttribute]
        public double Lon { get; set; }

        /// <summary>
        /// Precision angegeben wie genau die Position die gefunden wurde. InspireGrid100m schränkt den Punkt auf ein Raster von 100m ein.
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public LocationPrecision Precision { get; set; }

        /// <summary>
        /// Qualität der Anfrage im Vergleich zur Antwort.
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public string? Quality { get; set; }

        /// <summary>
        /// Vollständige Adresse als zusammenhängender string.
        /// </summary>
        /// <example>Musterweg 5, 12345 Musterstadt</example>
        public string? Label =>
            AddressToString(Street, Housenumber, Postal, City, Country);

        /// <summary>
        /// Holds attributes that ReadXml did not map to a named field; WriteXml emits them after
        /// the fixed ones. The dictionary itself is never replaced, only filled.
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public Dictionary<string, string> Properties { get; } = new();

        /// <summary>
        /// Each part is added only if it has non-whitespace text, and its separator depends only on
        /// whether anything came before it, so gaps leave no stray commas. Postal and city alone
        /// give "12345 Musterstadt", city and country give "Musterstadt, DE", and all blank gives
        /// an empty string.
        /// </summary>
        public static string AddressToString(string? strasse, string? hausnummer, string? plz, string? ort, string? country)
        {
            var result = "";
            if (!string.IsNullOrWhiteSpace(strasse))
                result += strasse;

            if (!string.IsNullOrWhiteSpace(hausnummer))
                result += (result.Length > 0 ? " " : "") + hausnummer;

            if (!string.IsNullOrWhiteSpace(plz))
                result += (result.Length > 0 ? ", " : "") + plz;

            if (!string.IsNullOrWhiteSpace(ort))
                result += (result.Length > 0 ? " " : "") + ort;

            if (!string.IsNullOrWhiteSpace(country))
                result += (result.Length > 0 ? ", " : "") + country;

            return result;
        }

        #region IXmlSerializable implementation for many different scenarios

        /// <returns>null, um anzugeben, dass das XML Schema unbekannt bzw. nicht zur Verfügung gestellt wird.</returns>
        public XmlSchema? GetSchema() => null;
        #endregion
        #region IXmlSerializable Implementation for DataContractSerializer

        /// <summary>
        /// Reads only the attributes of the current element; child content is not read. Attribute
        /// names are matched case-sensitively against the member names.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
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
                    case nameof(Lat):
                        var latString = reader.Value;
                        // An empty Lat keeps the previous value rather than being passed to
                        // XmlConvert, which parses invariantly, so "50.5" uses a dot regardless of
                        // culture.
                        if (string.IsNullOrEmpty(latString))
                            break;

                        Lat = XmlConvert.ToDouble(latString);
                        break;
                    case nameof(Lon):
                        var lonString = reader.Value;
                        if (string.IsNullOrEmpty(lonString))
                            break;

                        Lon = XmlConvert.ToDouble(lonString);
                        break;
                    default:
                        // store other properties. 
                        if (reader.Prefix != "xmlns" && reader.Name != "xmlns")
                            Properties[reader.Name] = reader.Value;
                        break;
                }
            }

            // Moves the reader off the attributes to the node after this element's start tag.
            reader.Read();
        }

        /// <summary>
        /// Writes the fixed fields first, in a set order, then each extra property. Lat and Lon use
        /// XmlConvert, so their text is culture-independent and matches what ReadXml parses. A null
        /// string field is written as an empty attribute and therefore reads back as empty, not
        /// null.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString(nameof(Street), Street);
            writer.WriteAttributeString(nameof(Housenumber), Housenumber);
            writer.WriteAttributeString(nameof(Postal), Postal);
            writer.WriteAttributeString(nameof(City), City);
            writer.WriteAttributeString(nameof(Country), Country);
            writer.WriteAttributeString(nameof(District), District);
            writer.WriteAttributeString(nameof(Quality), Quality);
            writer.WriteAttributeString(nameof(Lat), XmlConvert.ToString(Lat));
            writer.WriteAttributeString(nameof(Lon), XmlConvert.ToString(Lon));
            if (Properties.Count > 0)
            {
                foreach (var property in Properties)
                {
                    writer.WriteAttributeString(property.Key, property.Value);
                }
            }
        }

        #endregion
    }
}
