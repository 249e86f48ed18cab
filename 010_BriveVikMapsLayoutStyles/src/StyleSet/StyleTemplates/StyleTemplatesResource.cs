/*
 * Fixed German display texts for the style template editors, each returned as a constant string
 * from a static expression-bodied property. The class is never instantiated for these texts;
 * callers read the static members.
 */
namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates
{
    /// <summary>
    /// Texts of the style template editors (property names read by name through
    /// DefaultResourceClass, and texts of the type converters).
    /// </summary>
    internal class StyleTemplatesResource
    {
        /// <summary>
        /// Placement text for a label that sits directly on the line.
        /// </summary>
        internal static string AnchorStyles_LinearNone => "Auf der Linie";
        internal static string EmptyExpressionPlaceholder => "leer";
        internal static string LogicalAnd => "und";
        internal static string LogicalOr => "oder";
        /// <summary>
        /// Captions of the switch between the simple editor and the advanced editor that shows
        /// expressions.
        /// </summary>
        internal static string ShowFriendlyTrue => "Einfach";
        internal static string ShowFriendlyFalse => "Erweitert (Ausdrücke)";

        /// <summary>
        /// Display names of editor properties; since these are looked up by name, each property
        /// name has to keep matching the name it is looked up under.
        /// </summary>
        internal static string AbstandX => "Abstand X";
        internal static string AbstandY => "Abstand Y";
        internal static string Achse => "Achse";
        internal static string AllowCenter => "Mittig erlauben";
        internal static string AnkerX => "Anker X";
        internal static string AnkerY => "Anker Y";
        internal static string BackgroundSymbolResizeOption => "Größe des Hintergrundsymbols";
        internal static string FlaechenumringVerwenden => "Umring verwenden";
        internal static string GraphicMargin => "Rand des Hintergrundsymbols";
        internal static string HaloTransparenz => "Deckkraft des Schriftrands";
        internal static string InspectFurtherStylesAfterMatch => "Weitere Darstellungen prüfen";
        internal static string LabelPlacementConflictResolution => "Überlappende Beschriftungen";
        internal static string MinDistance => "Mindestabstand";
        internal static string MinimumFeatureLength => "Mindestlänge des Elements";
        internal static string Priorität => "Priorität";
        internal static string Repeat => "Wiederholung";
        internal static string ReplacementColor => "Ersatzfarbe";
        internal static string TeilpolygoneBeschriften => "Teilflächen beschriften";
    }
}
