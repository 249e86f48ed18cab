namespace BriveVik.Maps.Aggregation.Elements
{
    /// <summary>
    /// Texts of this folder (short German texts; also names read through DefaultResourceClass).
    /// </summary>
    internal class Elements_Resources
    {
        internal static string Element => "Element";
        internal static string Flaeche => "Fläche";
        internal static string Symbol => "Symbol";
    }
}
