namespace BriveVik.Maps.Providers.SHP.Physical
{
    /// <summary>
    /// File extensions (with the leading dot) of the file types the OGR formats register.
    /// </summary>
    internal static class EFILETYPES
    {
        public const string JSON = ".json";
        public const string GEOJSON = ".geojson";
    }
}
