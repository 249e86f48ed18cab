namespace BriveVik.Maps.Aggregation.Layer.SpecialStyles
{
    /// <summary>
    /// Texts of this folder (short German texts; also names read through DefaultResourceClass).
    /// </summary>
    internal class SpecialStyles_Resources
    {
        internal static string DarstellungDerMehrfachzuordnung => "Darstellung der Mehrfachzuordnung";
        internal static string Randbreite => "Randbreite";
        internal static string Schraffurart => "Schraffurart";
        internal static string Schraffurbreite => "Schraffurbreite";
    }
}
