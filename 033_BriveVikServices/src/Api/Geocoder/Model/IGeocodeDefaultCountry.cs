namespace BriveVik.Services.Api.Geocoder.Model;

/// <summary>
/// ReverseGeocodeRequest implements this explicitly, so its DefaultCountry is reachable only
/// through this interface.
/// </summary>
public interface IGeocodeDefaultCountry
{
    /// <summary>
    /// Standardmäßig anzuwendende spezifische Länderfilter.
    /// </summary>
    string? DefaultCountry { get; set; }
}
