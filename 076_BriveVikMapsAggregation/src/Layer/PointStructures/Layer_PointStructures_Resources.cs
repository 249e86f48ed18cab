namespace BriveVik.Maps.Aggregation.Layer.PointStructures
{
    /// <summary>
    /// Texts of this folder (short German texts; also names read through DefaultResourceClass).
    /// </summary>
    internal class Layer_PointStructures_Resources
    {
        internal static string Beschriftung => "Beschriftung";
        internal static string Punkte => "Punkte";
    }
}
