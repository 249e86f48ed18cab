using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BriveVik.Services.Api.Geocoder.Model;

/// <summary>
/// Liste der unterstützten Länder als Country-Codes für die jeweiligen Geocoder-Anfragen.
/// </summary>
[DataContract]
public class SupportedCountriesResponse
{
    /// <summary>
    /// Country codes, starting as an empty list on a new instance.
    /// </summary>
    [DataMember]
    public List<string> SupportedCountries { get; set; } = [];
}
