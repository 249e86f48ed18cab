/*
 * Holds fixed display texts for the reference integrity routines, each one a read-only static
 * property that returns a constant string.
 */
namespace BriveVik.Maps.Aggregation.References.Integrity
{
    /// <summary>
    /// Texts of this folder (short German texts; also names read through DefaultResourceClass).
    /// </summary>
    internal class References_Integrity_Resources
    {
        internal static string DataSourceReferenceIntegrityUngueltigeEntfernenEntfernung => "Data Source Reference Integrity ungültige Entfernen Entfernung";
        internal static string DataSourceReferenceIntegrityVollstaendigkeitHerstellen => "Data Source Reference Integrity Vollständigkeit Herstellen";
        internal static string EntfernungDoppelterZuordnungen => "Entfernung doppelter Zuordnungen";
        internal static string EntfernungUngueltigerZuordnungen => "Entfernung Ungültiger Zuordnungen";
        /// <summary>
        /// This is a format string with two placeholders, so callers must pass both arguments to
        /// string.Format.
        /// </summary>
        internal static string LeereZuordnungZu01Eingefuegt => "Leere Zuordnung zu {0} {1} Eingefügt";
        /// <summary>
        /// Holds the same text as DataSourceReferenceIntegrityVollstaendigkeitHerstellen under a
        /// separate name, so changing one leaves the other as it is.
        /// </summary>
        internal static string ProgressDataSourceReferenceIntegrityVollstaendigkeitHerstellen => "Data Source Reference Integrity Vollständigkeit Herstellen";
        internal static string PruefungDerZuordnung => "Prüfung der Zuordnung";
        internal static string SchreibweiseAngleichen => "Schreibweise angleichen";
        internal static string VervollstaendigenDerZuordnungen => "Vervollständigen der Zuordnungen";
    }
}
