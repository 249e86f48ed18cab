namespace BriveVik.Easymap.Aggregation.Sperrung
{
    /// <summary>
    /// Texts of this folder (short German texts; also names read through DefaultResourceClass).
    /// </summary>
    internal class Sperrung_Resources
    {
        internal static string Flaechenschutz => "Flächenschutz";
        internal static string Gesperrt => "Gesperrt";
        internal static string IndirektGesperrt => "Indirekt gesperrt";
        internal static string Bestandsschutz => "Bestandsschutz";
    }
}
