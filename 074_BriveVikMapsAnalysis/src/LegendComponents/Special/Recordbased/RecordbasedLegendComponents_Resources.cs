/*
 * Holds the generic names of the record-based analysis legends as fixed German strings, one
 * read-only property per name, each returning the same literal on every read with no culture
 * lookup.
 */
namespace BriveVik.Maps.Analysis.LegendComponents.Special.Recordbased
{
    /// <summary>Generic names of the legends of record-based analyses.</summary>
    internal static class RecordbasedLegendComponents_Resources
    {
        public static string Farblegende { get { return "Farblegende"; } }
        public static string Linien { get { return "Linien"; } }
        public static string Linienbreiten { get { return "Linienbreiten"; } }
        public static string Schriftarten { get { return "Schriftarten"; } }
        public static string Schriftfarben { get { return "Schriftfarben"; } }
        public static string Strichlierung { get { return "Strichlierung"; } }
        /// <summary>
        /// The property name writes the umlaut as oe, while the returned text keeps it.
        /// </summary>
        public static string Textgroessen { get { return "Textgrößen"; } }
        public static string BeispieltexteVerwenden { get { return "Beispieltexte verwenden"; } }
    }
}
