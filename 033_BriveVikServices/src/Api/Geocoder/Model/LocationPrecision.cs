using System.Runtime.Serialization;

namespace BriveVik.Services.Api.Geocoder.Model;

/// <summary>
/// Präzision in der der Geocoder die Position einwandfrei identifiziert hat.
/// </summary>
[DataContract]
public enum LocationPrecision
{
    /// <summary>
    /// 0, the value of a result whose precision was never set.
    /// </summary>
    Undefined = 0,
    Rooftop = 1,

    InspireGrid100m = 2
}
