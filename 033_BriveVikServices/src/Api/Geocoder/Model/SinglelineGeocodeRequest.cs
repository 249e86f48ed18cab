using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriveVik.Services.Api.Geocoder.Model;

/// <summary>
/// Geocoder-Anfrage auf Suchbasis einer Einzelnen Eingabe
/// </summary>
[DataContract]
public class SinglelineGeocodeRequest : IGeocodeCountry, IGeocodeDefaultCountry
{
    [MaxLength(255)]
    [DataMember]
    [XmlAttribute]
    public string? License { get; set; }

    /// <summary>
    /// Sent as "q". IsRequired makes data contract deserialization fail when it is absent, and it
    /// allows up to 1024 characters.
    /// </summary>
    [MaxLength(1024)]
    [Required]
    [DataMember(Name = "q", IsRequired = true)]
    [XmlAttribute]
    public string Query { get; set; } = null!;

    /// <summary>
    /// Property wird auf die Query-Property gesetzt mit den Eingabe-Angaben ohne Standardland oder expliziten Länderangaben.
    /// </summary>
    [MaxLength(255)]
    [XmlAttribute]
    [DataMember]
    public string? Country { get; set; }

    /// <summary>
    /// Standardmäßig auf die Anfrage anzuwendender länderspezifische Filter.
    /// </summary>
    [MaxLength(255)]
    [XmlAttribute]
    [DataMember]
    public string? DefaultCountry { get; set; }

    [MaxLength(255)]
    [DataMember]
    [XmlAttribute]
    public string? Provider { get; set; }

    /// <summary>
    /// Allows 0 to 30 results and defaults to 1.
    /// </summary>
    [DataMember]
    [XmlAttribute]
    [Range(0, 30)]
    public int MaxResults { get; set; } = 1;
}
