namespace BriveVik.Common.TypeConverter
{
    public enum FormatAlignment
    {
        Left,
        Center,
        Right,
        Horizontal,

        // Further names the callers use for the values above.
        Links = Left,
        Mittig = Center,
        Rechts = Right,
        Unknown = Left
    }

    /// <summary>
    /// Alignment the implementer requests for formatted output.
    /// </summary>
    public interface IFormatAlignment
    {
        FormatAlignment FormatAlignment { get; }
    }
}
