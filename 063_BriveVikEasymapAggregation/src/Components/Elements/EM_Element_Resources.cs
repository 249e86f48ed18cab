namespace BriveVik.Easymap.Aggregation.Components.Elements
{
    /// <summary>
    /// Texts of this folder (short German texts; also names read through DefaultResourceClass).
    /// </summary>
    internal class EM_Element_Resources
    {
        internal static string Gebiet => "Gebiet";
        internal static string ShowSperrungProperty => "Show Sperrung Property";
        internal static string Sperrung => "Sperrung";
    }
}
