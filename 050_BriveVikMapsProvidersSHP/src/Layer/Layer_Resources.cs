/*
 * Keeps the German texts of the SHP layers and their editors as static read-only properties:
 * captions, label positions, names of element kinds, and correction and error messages. Each
 * property returns the same string literal on every read. Some texts are composite format strings
 * with numbered placeholders.
 */
namespace BriveVik.Maps.Providers.SHP.Layer
{
    /// <summary>
    /// Texts of the SHP layers and their editors (also property names read by name through
    /// DefaultResourceClass).
    /// </summary>
    internal class Layer_Resources
    {
        /// <summary>
        /// Captions for label settings, such as hugging a line and the minimum distance between
        /// line labels that share a name.
        /// </summary>
        internal static string Allgemein => "Allgemein";
        internal static string Anschmiegen => "An Linie anschmiegen";
        internal static string MindestabstandGleichnamigerLinienbeschriftungen => "Mindestabstand gleichnamiger Linienbeschriftungen";
        internal static string Position => "Position";

        /// <summary>
        /// The three positions a label can take relative to its line.
        /// </summary>
        internal static string AufDerLinie => "Auf der Linie";
        internal static string UeberDerLinie => "Über der Linie";
        internal static string UnterDerLinie => "Unter der Linie";

        /// <summary>
        /// The element kinds come in singular and plural pairs, each singular followed by its
        /// plural.
        /// </summary>
        internal static string Element => "Element";
        internal static string Elemente => "Elemente";
        internal static string Flaeche => "Fläche";
        internal static string Flaechen => "Flächen";
        internal static string Fuellung => "Füllung";
        internal static string Linie => "Linie";
        internal static string Linien => "Linien";
        internal static string Punkt => "Punkt";
        internal static string Punkte => "Punkte";
        internal static string Punktsignatur => "Punktsignatur";
        internal static string Standarddarstellung => "Standarddarstellung";
        /// <summary>
        /// The same text as Beschriftung, kept as a separate property, so changing one does not
        /// change the other.
        /// </summary>
        internal static string TextLayerPropertyPageTitle => "Beschriftung";
        internal static string Beschriftung => "Beschriftung";
        internal static string Beschriftungen => "Beschriftungen";
        /// <summary>
        /// Parenthesised text that stands for an empty value.
        /// </summary>
        internal static string GeklammertLeer => "(leer)";

        internal static string DemoversionHinweis => "Demoversion";
        internal static string MsgKorrektur => "Korrektur";
        /// <summary>
        /// Both messages expect two format arguments, {0} and {1}; with string.Format, passing
        /// fewer throws a FormatException.
        /// </summary>
        internal static string MsgUngueltigeSchluesselspalteKorrigiert => "{0}: Die Schlüsselspalte \"{1}\" ist ungültig und wurde korrigiert.";
        internal static string MsgUngueltigeTextspalteKorrigiert => "{0}: Die Textspalte \"{1}\" ist ungültig und wurde korrigiert.";
        /// <summary>
        /// Each error header here is followed by its longer description.
        /// </summary>
        internal static string ErrMissingSpatialReference => "Das Koordinatensystem der Geodaten fehlt.";
        internal static string ErrMissingSpatialReferenceDescription => "Die Geodaten haben keine Angabe ihres Koordinatensystems (.prj-Datei).";
        internal static string InvalidQixFile_Header => "Ungültiger räumlicher Index";
        /// <summary>
        /// Takes one argument, {0}, for the name of the spatial index.
        /// </summary>
        internal static string FmtInvalidQixFile_Description => "Der räumliche Index \"{0}\" ist ungültig. Löschen Sie die Datei, damit er neu erstellt wird.";
        internal static string DieKartengrundlageIstNichtKompatibel => "Die Kartengrundlage ist nicht kompatibel.";
        internal static string KeinPassendesShapefileGefunden => "Es wurde kein passendes Shapefile gefunden.";
        internal static string BeimSetzenDerNeuenKartengrundlageIstEinFehlerAufgetreten => "Beim Setzen der neuen Kartengrundlage ist ein Fehler aufgetreten.";
        /// <summary>
        /// Captions of the settings category and of the name and key column properties.
        /// </summary>
        internal static string BezeichnungPlural => "Bezeichnung (Plural)";
        internal static string BezeichnungSingular => "Bezeichnung (Singular)";
        internal static string Cat_Einstellungen => "Einstellungen";
        internal static string Namensspalte => "Namensspalte";
        internal static string Schluesselspalte => "Schlüsselspalte";
    }
}
