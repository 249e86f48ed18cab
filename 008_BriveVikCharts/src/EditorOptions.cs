namespace BriveVik.Charts
{
    /// <summary>
    /// Flags. Details sits at bit 24, apart from the low bits, and All sets every bit.
    /// </summary>
    [System.FlagsAttribute]
    public enum EditorOptions : uint
    {
        DiagramSize = 0x00000001,
        DiagramPosition = 0x00000002,
        DataUsage = 0x00000004,

        Details = 0x01000000, // 16777216
        All = 0xFFFFFFFF // 4294967295
    }
}
