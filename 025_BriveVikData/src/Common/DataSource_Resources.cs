namespace BriveVik.Data.Common
{
    /// <summary>
    /// Texts of the data import and the macro tables.
    /// </summary>
    internal static class DataSource_Resources
    {
        public static string FehlerBeiDerTypenumwandlung => "Fehler bei der Typenumwandlung";
        public static string SpalteWurdeNichtGefunden => "Die Spalte wurde nicht gefunden.";
        public static string txtBinaryData => "<Binärdaten>";
        public static string WarningMakroTableChanged => "Die Tabelle wurde geändert. Bitte prüfen Sie die Makros.";
    }
}
