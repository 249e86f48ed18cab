/*
 * Holds the fixed German display texts used by the layer code. Each is a static read-only property
 * that returns a string literal, with no lookup by culture, so every caller gets the same German
 * text whatever the UI language.
 */
namespace BriveVik.Maps.Aggregation.Layer
{
    /// <summary>
    /// Texts of this folder (short German texts; also names read through DefaultResourceClass).
    /// </summary>
    internal class Layer_Resources
    {
        /// <summary>
        /// Each expression-bodied getter returns the same literal on every call, so these values
        /// can be compared or cached freely.
        /// </summary>
        internal static string Aussengrenzen => "Aussengrenzen";
        internal static string Beschriftung => "Beschriftung";
        internal static string Darstellung => "Darstellung";
        internal static string DarstellungUeberlappenderSymbole => "Darstellung überlappender Symbole";
        internal static string EinheitlicheFarbe => "Einheitliche Farbe";
        /// <summary>
        /// Unlike the other entries, which are short labels, this is a whole sentence addressed to
        /// the user.
        /// </summary>
        internal static string ErrUseNewPhysicalMap => "Verwenden Sie eine neue Kartengrundlage.";
        internal static string FarbenDerDistrikte => "Farben der Distrikte";
        internal static string Farbsystem => "Farbsystem";
        internal static string Flaeche => "Fläche";
        internal static string Flaechen => "Flächen";
        internal static string Geometrien => "Geometrien";
        internal static string Grenzen => "Grenzen";
        internal static string Innengrenzen => "Innengrenzen";
        internal static string Layout => "Layout";
        internal static string Linie => "Linie";
        internal static string Originalpositionsanzeige => "Originalpositionsanzeige";
        internal static string PfeileZurOriginalposition => "Pfeile zur Originalposition";
        internal static string Sichtbarkeit => "Sichtbarkeit";
        internal static string Standarddarstellung => "Standarddarstellung";
        internal static string Symbol => "Symbol";
        internal static string Symbole => "Symbole";
        /// <summary>
        /// This text and the next are the two opposite wordings of one clip or no-clip choice for
        /// overlapping symbols.
        /// </summary>
        internal static string UeberlappendeSymboleClip => "Überlappende Symbole abschneiden";
        internal static string UeberlappendeSymboleNoClip => "Überlappende Symbole nicht abschneiden";
    }
}
