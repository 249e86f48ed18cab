namespace BriveVik.Services.Api.Geocoder;

public static class KnownProviders
{
    /// <summary>
    /// Name of Providers.
    /// </summary>
    public const string DefaultProvider = "pags";
}
