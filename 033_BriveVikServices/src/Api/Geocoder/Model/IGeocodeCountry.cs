/*
 * Country and provider selection shared by both geocode request types.
 */
namespace BriveVik.Services.Api.Geocoder.Model;

public interface IGeocodeCountry
{
    string? Country { get; set; }

    string? Provider { get; set; }
}
