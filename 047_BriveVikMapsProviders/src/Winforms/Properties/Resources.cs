namespace BriveVik.Maps.Providers.Winforms.Properties
{
    /// <summary>
    /// Texts and icons of the map selection controls. Icons are XAML image definitions (drawn
    /// through BrowseResultImageList); here they are blank placeholders of 16 x 16.
    /// </summary>
    internal static class Resources
    {
        private const string BlankXaml = "<Canvas xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Width=\"16\" Height=\"16\" />";

        internal static string folder_close => BlankXaml;
        internal static string folder_open => BlankXaml;
        internal static string multiple_layers => BlankXaml;

        /// <summary>
        /// Caption of the category that collects the maps with no other category (GeoLevel 0).
        /// </summary>
        internal static string TextSonstige => "Sonstige";
    }
}
