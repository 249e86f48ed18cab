using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriveVik.Services.Api.Geocoder.Model;

/// <summary>
/// Eine einzelne Antwort als Teil der Liste aus <see cref="ReverseGeocodeResponse"/>
/// </summary>
[DataContract]
public class ReverseGeocodeResponseResultItem : GeocoderResponseResultItem
{
    /// <summary>
    /// Der Score für diese Antwort. Abhängig vom Anbieter kann zwischen 0 und 100 oder 0 und 1 liegen. Ist der Score nicht bekannt, ist der Wert der Property 0.
    /// </summary>
    [DataMember]
    [XmlAttribute]
    public double Score { get; set; }
}
