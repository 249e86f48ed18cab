namespace BriveVik.Easymap.Aggregation.AggregationAnalysis
{
    /// <summary>
    /// Texts of this folder (short German texts; also names read through DefaultResourceClass).
    /// </summary>
    internal class AggregationAnalysis_Resources
    {
        internal static string Berechnung => "Berechnung";
        internal static string Distriktanalyse => "Distriktanalyse";
        internal static string EntfernungZumStandort => "Entfernung zum Standort";
        internal static string ErrDistriktanalyse => "Distriktanalyse";
        internal static string ErrFmtKeineBerechnungGesetzt => "Für die Analyse {0} ist keine Berechnung gesetzt.";
        internal static string Originalwert => "Originalwert";
        internal static string Zuordnung => "Zuordnung";
    }
}
