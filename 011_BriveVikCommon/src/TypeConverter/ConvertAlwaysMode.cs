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

        // Further names the callers use for the values above.
        FormatString = None,
        Display = Always,
        ParseAlways = Always,
        DesignTimeSerialization = Never,
        BlockFromString = Never
    }
}
