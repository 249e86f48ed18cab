/*
 * Serves the map providers' German user texts and their layer-type icons as static read-only
 * properties. The texts are fixed strings, and some have a {0} slot for string.Format. Each icon
 * property returns XAML markup for the XAML image cache rather than an image object.
 */
namespace BriveVik.Maps.Providers.Properties
{
    /// <summary>
    /// Texts and icons of the map providers. Icons are XAML image definitions (drawn through the
    /// XAML image cache); here they are blank placeholders of 16 x 16.
    /// </summary>
    internal partial class Resources
    {
        /// <summary>
        /// An empty Canvas of 16 x 16 in the WPF presentation namespace. Every icon property
        /// returns this one string, so each layer kind draws the same empty 16 x 16 image.
        /// </summary>
        private const string BlankXaml = "<Canvas xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Width=\"16\" Height=\"16\" />";

        internal static string Alle => "Alle";
        internal static string DieAngegebeneInseldarstellungWaereLeer => "Die angegebene Inseldarstellung wäre leer.";
        /// <summary>
        /// Takes one format argument, the element name; AddColorRuleForElements is the variant
        /// without an element.
        /// </summary>
        internal static string AddColorRuleForElement => "Farbregel für {0} hinzufügen";
        internal static string AddColorRuleForElements => "Farbregel für Elemente hinzufügen";
        internal static string CaptionMapScaleMercatorTiles => "Kachelmaßstab";
        /// <summary>
        /// This text and ErrOpenShp take the file or source name as {0} and show it in quotes.
        /// </summary>
        internal static string ErrCreateProvider => "Für \"{0}\" konnte kein Datenanbieter erzeugt werden.";
        internal static string ErrOpenShp => "Die Geodaten \"{0}\" konnten nicht geöffnet werden.";
        internal static string ErrorMissingGeodata => "Geodaten fehlen";
        internal static string ExportFinish => "Export abgeschlossen";
        internal static string ExportFull => "Alle Spalten";
        internal static string ExportNameAndNumber => "Name und Nummer";
        internal static string ExportVisibleColumnsOnly => "Nur sichtbare Spalten";
        internal static string FmtKategorie_0_ => "Kategorie {0}";
        internal static string NASDateien => "NAS-Dateien";

        /// <summary>
        /// From here to the end every Typ_ property returns the same BlankXaml string, so the icons
        /// for databases, folders, the layer kinds, servers and styles all look the same.
        /// </summary>
        internal static string Typ_Datenbank => BlankXaml;
        internal static string Typ_Datenbanken => BlankXaml;
        internal static string Typ_Dekolayer => BlankXaml;
        internal static string Typ_Flachenlayer => BlankXaml;
        internal static string Typ_Folder_Closed => BlankXaml;
        internal static string Typ_Folder_Opened => BlankXaml;
        internal static string Typ_Internetkarte => BlankXaml;
        internal static string Typ_Leer => BlankXaml;
        internal static string Typ_Linienlayer => BlankXaml;
        internal static string Typ_Mixedlayer => BlankXaml;
        internal static string Typ_Multiple_Layers => BlankXaml;
        internal static string Typ_Punktlayer => BlankXaml;
        internal static string Typ_Rasterkarte => BlankXaml;
        internal static string Typ_Server => BlankXaml;
        internal static string Typ_Style => BlankXaml;
        internal static string Typ_TopoFlachenlayer => BlankXaml;
        internal static string Typ_TopoLinienlayer => BlankXaml;
        internal static string Typ_Vektorkacheln => BlankXaml;
    }
}
