/*
 * Order of chart parts: user defined, descending or ascending.
 */
namespace BriveVik.Charts
{
    public enum ChartPartSortModes
    {
        Userdefined = 0,
        Descending,
        Ascending
    }
}
