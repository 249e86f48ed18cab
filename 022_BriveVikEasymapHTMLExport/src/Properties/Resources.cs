/*
 * Holds the fixed German texts of the HTML export as read-only properties, each returning a
 * constant, so every call gives the same text.
 */
namespace BriveVik.Easymap.HTMLExport.Properties
{
    /// <summary>
    /// Texts and icons of the HTML export. Icons are XAML image definitions (drawn through the
    /// XAML image cache); here they are blank placeholders of 16 x 16.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Shared by the icon properties, so webseitenexport draws nothing.
        /// </summary>
        private const string BlankXaml = "<Canvas xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Width=\"16\" Height=\"16\" />";

        /// <summary>
        /// Folder of the design templates below the program, common and user data folders.
        /// </summary>
        internal static string VorlagenPath => "HTMLExport";

        internal static string cmdText => "Webseite exportieren";
        internal static string WebseiteExportieren => "Webseite exportieren";
        internal static string ZuWenigArbeitsspeicher => "Für den Export ist nicht genügend Arbeitsspeicher vorhanden. Bitte wählen Sie eine kleinere Bildhöhe.";
        internal static string ErrorExport => "Beim Export der Webseite ist ein Fehler aufgetreten.";
        /// <summary>
        /// The texts containing {0} or {1} are format strings that string.Format must fill; for
        /// example, ExportReportProgress with 3 and 10 puts the page number first and the page
        /// count second.
        /// </summary>
        internal static string HTMLExportVon0 => "HTML-Export von \"{0}\"";
        internal static string ExportReportProgress => "Seite {0} von {1} wird exportiert";
        internal static string HTMLReportDurchBenutzerAbgebrochen => "Der HTML-Export wurde durch den Benutzer abgebrochen.";
        internal static string ErrorCreateFolder => "Das Verzeichnis \"{0}\" konnte nicht angelegt werden.";
        internal static string ErrorEnterFolderName => "Bitte geben Sie einen Verzeichnisnamen ein.";
        internal static string ErrorFolderName => "Der Verzeichnisname ist ungültig.";
        internal static string ErrorTemplateName => "Bitte geben Sie einen gültigen Namen für die Vorlage ein.";
        internal static string QDeleteTemplate => "Soll die Vorlage \"{0}\" gelöscht werden?";
        /// <summary>
        /// RetryMsg puts the inserted file message on its own line after the fixed text.
        /// </summary>
        internal static string RetryMsg => "Die Datei konnte nicht geschrieben werden:\n{0}";
        internal static string txtUnbekannt => "(unbekannt)";
        internal static string SensitiveEbeneBestimmenCaption => "Sensitive Ebene bestimmen";
        internal static string SensitiveEbeneBestimmenDescription => "Wählen Sie die Ebene, deren Elemente auf der Webseite anklickbar sein sollen.";
        /// <summary>
        /// Caption and description used by the link page when the design sets none of its own.
        /// </summary>
        internal static string LinkFormatCaption => "Verweise festlegen";
        /// <summary>
        /// The [Key] and column-name placeholders named here are the tags that
        /// LayerDefinition.ReplaceTags fills for each element in ClickMap.
        /// </summary>
        internal static string LinkFormatDescription => "Legen Sie fest, wohin ein Klick auf ein Element führt. Platzhalter wie [Key] oder [Spaltenname] werden je Element ersetzt.";
        internal static string LinkFormatLabel => "Verweis:";
        /// <summary>
        /// Title and heading of the report index page when its Header is empty.
        /// </summary>
        internal static string IndexPageTitle => "Übersicht";

        internal static string webseitenexport => BlankXaml;
    }
}
