/*
 * Holds fixed display and trace texts for reference handling, each one a static property that
 * returns a constant. The texts with braces are format strings whose placeholders callers fill by
 * position.
 */
namespace BriveVik.Maps.Aggregation.References
{
    /// <summary>
    /// Texts of this folder (short German texts; also names read through DefaultResourceClass).
    /// </summary>
    internal class References_Resources
    {
        internal static string AenderungNichtMoeglichDaDieSperrungenDiesVerhindern => "Änderung nicht Möglich Da die Sperrungen Dies Verhindern";
        internal static string Die11ZuordnungsbedindungVerhindertDassEineWeitereZuordnung => "Die 1:1-Zuordnungsbedingung verhindert eine weitere Zuordnung.";
        internal static string Freigegeben => "Freigegeben";
        internal static string Gesperrt => "Gesperrt";
        internal static string HinweisAenderungBeiMehrfachzuordnung => "Hinweis Änderung bei Mehrfachzuordnung {0}";
        /// <summary>
        /// Two placeholders, filled in order by string.Format.
        /// </summary>
        internal static string StartIntegrityCheck => "Konsistenztest für die Zuordnung der {0} zu den {1}";
        /// <summary>
        /// Takes four placeholders; TraceChangeReferenceTarget2 below holds the identical text, but
        /// the two are separate properties.
        /// </summary>
        internal static string TraceChangeReferenceTarget1 => "{0} Zuordnungen von {1} auf {2} umgestellt ({3})";
        internal static string TraceChangeReferenceTarget2 => "{0} Zuordnungen von {1} auf {2} umgestellt ({3})";
        internal static string TraceRemoveDuplicates => "{0} doppelte Zuordnungen aus {1} entfernt";
        internal static string ZuordnungrBasisDarfNichtGeaendertWerden => "Zuordnungr Basis Darf nicht Geändert werden {0}";
        internal static string ZuordnungstabelleKannNichtModifiziertWerden => "Die Zuordnungstabelle kann nicht geändert werden.";
    }
}
