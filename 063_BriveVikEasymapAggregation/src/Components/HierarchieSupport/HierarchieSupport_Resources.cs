namespace BriveVik.Easymap.Aggregation.Components.HierarchieSupport
{
    /// <summary>
    /// Texts of this folder (short German texts; also names read through DefaultResourceClass).
    /// </summary>
    internal class HierarchieSupport_Resources
    {
        internal static string AlleGebiete => "Alle Gebiete";
    }
}
