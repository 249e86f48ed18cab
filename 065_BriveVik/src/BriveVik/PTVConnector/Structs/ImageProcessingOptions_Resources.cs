/*
 * Gives fixed German display names for the image-processing quality options. Each getter returns a
 * constant literal, so the names do not vary with the resource culture.
 */
namespace BriveVik.PTVConnector.Structs
{
    /// <summary>
    /// Anzeigenamen der Bildverarbeitungsoptionen (ImageProcessingOptionsTypeConverter, ScreenImageProcessingOptionsTypeConverter).
    /// </summary>
    internal static class ImageProcessingOptions_Resources
    {
        internal static string Automatisch { get { return "Automatisch"; } }
        internal static string Normal { get { return "Normal"; } }
        internal static string SehrHochLangsam { get { return "Sehr hoch (langsam)"; } }
        internal static string Niedrig { get { return "Niedrig"; } }
        internal static string Hoch { get { return "Hoch"; } }
    }
}
