namespace BriveVik.Common.Graphics.Text
{
    /// <summary>
    /// Display names of the text effects.
    /// </summary>
    internal static class Text_Resources
    {
        public static string Keine => "Keine";
        public static string Halo => "Halo";
        public static string Schatten => "Schatten";
    }
}
