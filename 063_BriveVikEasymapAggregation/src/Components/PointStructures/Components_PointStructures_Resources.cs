namespace BriveVik.Easymap.Aggregation.Components.PointStructures
{
    /// <summary>
    /// Texts of this folder (short German texts; also names read through DefaultResourceClass).
    /// </summary>
    internal class Components_PointStructures_Resources
    {
        internal static string Allgemein => "Allgemein";
    }
}
