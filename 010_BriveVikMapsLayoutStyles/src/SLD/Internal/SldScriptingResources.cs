/*
 * Supplies fixed German display texts as static expression-bodied properties, so each read returns
 * the same literal and nothing can change at run time. Category texts start with Cat_ and function
 * texts with F_. Each function text has a partner whose name adds _Description.
 */
namespace BriveVik.Maps.Layout.Styles.SLD.Internal
{
    /// <summary>
    /// Texts of the SLD conversion functions offered in the expression editor (categories, names
    /// and descriptions, read by name through DefaultResourceClass).
    /// </summary>
    internal class SldScriptingResources
    {
        internal static string Cat_SLDStyles => "SLD-Darstellungen";
        internal static string Cat_FontSettings => "Schrifteinstellungen";

        /// <summary>
        /// The texts are read by name, so renaming a property changes what a lookup finds. Keep
        /// each name and its _Description partner in step.
        /// </summary>
        internal static string F_ApplyStrikeout => "Durchgestrichen anwenden";
        internal static string F_ApplyStrikeout_Description => "Ergänzt den Schriftstil um Durchstreichen.";
        internal static string F_ApplyUnderline => "Unterstrichen anwenden";
        internal static string F_ApplyUnderline_Description => "Ergänzt den Schriftstil um Unterstreichen.";
        internal static string F_FromSldFontStyle => "SLD-Schriftstil umwandeln";
        internal static string F_FromSldFontStyle_Description => "Wandelt SLD font-style und font-weight in einen Schriftstil um.";
        internal static string F_FromSldLineCap => "SLD-Linienende umwandeln";
        internal static string F_FromSldLineCap_Description => "Wandelt ein SLD stroke-linecap in ein Linienende um.";
        internal static string F_FromSldLineJoin => "SLD-Linienverbindung umwandeln";
        internal static string F_FromSldLineJoin_Description => "Wandelt ein SLD stroke-linejoin in eine Linienverbindung um.";
        internal static string F_ResolveKnownSymbol => "SLD-Symbolname auflösen";
        internal static string F_ResolveKnownSymbol_Description => "Wandelt einen SLD WellKnownName in ein bekanntes Symbol um.";
        internal static string F_SldAnchorToAlignment => "SLD-Ankerpunkt in Ausrichtung";
        internal static string F_SldAnchorToAlignment_Description => "Wandelt einen SLD-Ankerpunkt (0 bis 1) in eine Textausrichtung um.";
        internal static string F_SldAnchorToAnchorStyle => "SLD-Ankerpunkt in Verankerung";
        internal static string F_SldAnchorToAnchorStyle_Description => "Wandelt einen SLD-Ankerpunkt (0 bis 1) in eine Verankerung um.";
        internal static string F_SldOpacityToAlpha => "SLD-Deckkraft in Alpha";
        /// <summary>
        /// The ranges in this text put full opacity 1 at alpha 255 and opacity 0 at alpha 0.
        /// </summary>
        internal static string F_SldOpacityToAlpha_Description => "Wandelt eine SLD-Deckkraft (0 bis 1) in einen Alphawert (0 bis 255) um.";
        internal static string F_SldPixelToPoint => "SLD-Pixel in Punkt";
        /// <summary>
        /// At 96 pixels and 72 points per inch, one SLD pixel is 0.75 point, so 8 px give 6 pt.
        /// </summary>
        internal static string F_SldPixelToPoint_Description => "Wandelt SLD-Pixel (96 dpi) in Punkt um.";
    }

    /// <summary>
    /// Texts of the SLD import.
    /// </summary>
    internal class SLD_Internal_Resources
    {
        /// <summary>
        /// The class follows the same static read-only pattern as the one above, with property
        /// names that match or paraphrase their texts.
        /// </summary>
        internal static string Darstellungsregel => "Darstellungsregel";
        internal static string InvisiblePolygon => "Unsichtbare Fläche";
    }
}
