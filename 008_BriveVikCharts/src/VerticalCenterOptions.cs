/*
 * Vertical centring, either on the chart centre or on the null line.
 */
namespace BriveVik.Charts
{
    public enum VerticalCenterOptions
    {
        CenterOnCenter,
        CenterOnNullline,
    }
}
