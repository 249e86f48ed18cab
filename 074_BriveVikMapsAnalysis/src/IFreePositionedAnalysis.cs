/*
 * Exposes two settable column names, one for X and one for Y.
 */
namespace BriveVik.Maps.Analysis
{
    public interface IFreePositionedAnalysis
    {
        string XColumn { get; set; }
        string YColumn { get; set; }
    }
}
