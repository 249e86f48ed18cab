namespace BriveVik.Data.Common.Columns.Editor
{
    /// <summary>
    /// Texts of the commands on calculated columns.
    /// </summary>
    internal static class CalculatedColumns_Resources
    {
        public static string cmdDelete => "Spalte \"{0}\" löschen";
        public static string cmdEdit => "Spalte \"{0}\" bearbeiten...";
        public static string Spalte0Bearbeiten => "Spalte {0} bearbeiten";
        public static string Spalte0Loeschen => "Spalte {0} löschen";
    }
}
