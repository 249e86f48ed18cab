namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// None (0) is the default.
    /// </summary>
    public enum ConvertAlwaysMode
    {
        None,
        Always,
        Never,
        // Parses text input always; values are still numbers to calculate with, not choices.
        ParseAlways,

        // Further names the callers use for the values above.
        FormatString = None,
        Display = Always,
        DesignTimeSerialization = Never,
        BlockFromString = Never
    }
}
