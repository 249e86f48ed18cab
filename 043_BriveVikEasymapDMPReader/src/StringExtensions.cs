namespace BriveVik.Easymap.DMPReader
{
    /// <summary>
    /// Short form of string.Format for message texts.
    /// </summary>
    internal static class StringExtensions
    {
        public static string Fmt(this string format, params object[] args)
        {
            return string.Format(format, args);
        }
    }
}
