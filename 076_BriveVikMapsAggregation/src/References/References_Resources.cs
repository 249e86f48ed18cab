namespace BriveVik.Maps.Aggregation.References
{
    /// <summary>
    /// Texts of this folder (short German texts; also names read through DefaultResourceClass).
    /// </summary>
    internal class References_Resources
    {
        internal static string AenderungNichtMoeglichDaDieSperrungenDiesVerhindern => "Änderung nicht Möglich Da die Sperrungen Dies Verhindern";
        internal static string Die11ZuordnungsbedindungVerhindertDassEineWeitereZuordnung => "Die11 Zuordnungsbedindung Verhindert Dass eine Weitere Zuordnung";
        internal static string Freigegeben => "Freigegeben";
        internal static string Gesperrt => "Gesperrt";
        internal static string HinweisAenderungBeiMehrfachzuordnung => "Hinweis Änderung bei Mehrfachzuordnung {0}";
        internal static string StartIntegrityCheck => "Start Integrity Check {0} {1}";
        internal static string TraceChangeReferenceTarget1 => "Trace Change Reference Target1";
        internal static string TraceChangeReferenceTarget2 => "Trace Change Reference Target2";
        internal static string TraceRemoveDuplicates => "Trace Remove Duplicates";
        internal static string ZuordnungrBasisDarfNichtGeaendertWerden => "Zuordnungr Basis Darf nicht Geändert werden {0}";
        internal static string ZuordnungstabelleKannNichtModifiziertWerden => "Zuordnungstabelle kann nicht Modifiziert werden";
    }
}
