namespace BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal.Metrics
{
    /// <summary>
    /// Texts of this folder (short German texts; also names read through DefaultResourceClass).
    /// </summary>
    internal class EMMetrics_Resources
    {
        internal static string ODBL_License_Text => "Entfernungen aus OpenStreetMap-Daten (ODbL)";
    }
}
