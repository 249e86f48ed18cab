namespace BriveVik.Data.Matching.Tags
{
    /// <summary>
    /// Texts of the tag values.
    /// </summary>
    internal static class Tags_Resources
    {
        public static string TagValuePair_Error => "#Fehler";
    }
}
