namespace BriveVik.WindowlessComponents.Special.GeoTiff.Physical.Browsing
{
    /// <summary>
    /// Content id and description of GeoTIFF files from the legacy EasyMap, whose files carry no
    /// metadata tags. No legacy assignment is known here, so the given defaults are kept.
    /// </summary>
    internal static class CompatibilityHacks
    {
        public static uint GetContentID(string filename, uint defaultContentId)
        {
            return defaultContentId;
        }

        public static string GetContentDescription(string filename, string defaultDescription)
        {
            return defaultDescription;
        }
    }
}
