namespace BriveVik.Maps.Layout.Styles.StyleSet
{
    /// <summary>
    /// Texts of the style sets.
    /// </summary>
    internal static class StyleSetResources
    {
        /// <summary>
        /// Name of a newly added style.
        /// </summary>
        internal static string Neu => "Neu";
    }
}
