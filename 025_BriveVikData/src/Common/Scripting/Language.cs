namespace BriveVik.Data.Common.Scripting
{
    /// <summary>
    /// Language of function names in scripts; neutral uses no particular language.
    /// </summary>
    public enum Language
    {
        neutral,
        en,
        /// <summary>
        /// German: the neutral (default) language of the syntax attributes.
        /// </summary>
        De = neutral
    }
}
