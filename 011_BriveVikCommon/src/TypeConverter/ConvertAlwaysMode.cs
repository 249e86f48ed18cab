namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// None (0) is the default.
    /// </summary>
    public enum ConvertAlwaysMode
    {
        None,
        Always,
        Never
    }
}
