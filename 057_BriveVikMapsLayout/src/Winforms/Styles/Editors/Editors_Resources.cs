namespace BriveVik.Maps.Layout.Winforms.Styles.Editors
{
    /// <summary>
    /// Texts of the style editors.
    /// </summary>
    internal static class Editors_Resources
    {
        internal static string Stildefinitionen => "Stildefinitionen";
    }
}
