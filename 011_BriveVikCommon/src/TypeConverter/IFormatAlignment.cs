namespace BriveVik.Common.TypeConverter
{
    public enum FormatAlignment
    {
        Left,
        Center,
        Right,
        Horizontal
    }

    /// <summary>
    /// Alignment the implementer requests for formatted output.
    /// </summary>
    public interface IFormatAlignment
    {
        FormatAlignment FormatAlignment { get; }
    }
}
