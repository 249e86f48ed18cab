/*
 * Flag set that selects which editor option groups are offered. Values combine bitwise, Details
 * sits in a high bit apart from the low groups, and All sets every bit.
 */
namespace BriveVik.Charts
{
    [System.FlagsAttribute]
    public enum EditorOptions : uint
    {
        DiagramSize = 0x00000001,
        DiagramPosition = 0x00000002,
        DataUsage = 0x00000004,
        DataColumns = 0x00000008,
        DataColumnsSingleDim = 0x00000010,
        GridLook = 0x00000020,
        LinieLook = 0x00000040,
        UmrahmungAllgemein = 0x00000080,
        UmrahmungWithoutPattern = 0x00000100,
        AggregationProps = 0x00000200,

        Details = 0x01000000, // 16777216
        All = 0xFFFFFFFF // 4294967295
    }
}
