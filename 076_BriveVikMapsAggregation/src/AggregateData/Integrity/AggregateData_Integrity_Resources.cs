namespace BriveVik.Maps.Aggregation.AggregateData.Integrity
{
    /// <summary>
    /// Texts of this folder (short German texts; also names read through DefaultResourceClass).
    /// </summary>
    internal class AggregateData_Integrity_Resources
    {
        internal static string FmtEsWurdenZeilenGeloescht => "Es wurden Zeilen Gelöscht {0} {1}";
        internal static string LoeschenUngueltigerDatensaetze => "Löschen Ungültiger Datensätze";
        internal static string PruefungDerDistriktdaten => "Prüfung der Distriktdaten";
    }
}
