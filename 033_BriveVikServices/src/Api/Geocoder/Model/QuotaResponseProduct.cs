using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriveVik.Services.Api.Geocoder.Model;

/// <summary>
/// Quota
/// </summary>
[DataContract]
public class QuotaResponseProduct
{
    /// <summary>
    /// For a product, the used amount is Total minus Remaining. For example, a Total of 1000 with
    /// 250 Remaining means 750 have been used.
    /// </summary>
    [DataMember]
    public string? Description { get; set; }

    [DataMember]
    public string? Quality { get; set; }

    /// <summary>
    /// Anzahl nicht benutzter Anfragen.
    /// </summary>
    [DataMember]
    public int Remaining { get; set; }

    /// <summary>
    /// Anzahl überhaupt verfügbarer Anfragen.
    /// </summary>
    [DataMember]
    public int Total { get; set; }

    /// <summary>
    /// Externstatus welcher Provider in diesem Product genutzt wird.
    /// </summary>
    [DataMember]
    [XmlAttribute]
    public string? Provider { get; set; }
}
