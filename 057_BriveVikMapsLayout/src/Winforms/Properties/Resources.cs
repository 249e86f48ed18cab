namespace BriveVik.Maps.Layout.Winforms.Properties
{
    /// <summary>
    /// Texts of the layout style editors for Windows Forms.
    /// </summary>
    internal static class Resources
    {
        internal static string ErrValidRange => "Der Maßstabsbereich ist ungültig: das Minimum muss kleiner als das Maximum sein.";
    }
}
