using System.Runtime.Serialization;

namespace BriveVik.Services.Api.Isoline.Model;

/// <summary>
/// Im Isoline-Request-Parameter rangetype genannt.
/// </summary>
[DataContract]
public enum RangeTypes
{
    /// <summary>
    /// In Metern angegebener Bereich.
    /// </summary>
    Distance,
    /// <summary>
    /// In Sekunden angegebene Bereiche.
    /// </summary>
    Time,
    /// <summary>
    /// In Prozent angegebene Bereiche.
    /// </summary>
    Consumption,
}
