/*
 * Chooses whether the last data value serves as the size value.
 */
namespace BriveVik.Charts
{
    public enum ChartSizeDataInputModes
    {
        Default = 0,
        LastValueIsSizeValue,
    }
}
