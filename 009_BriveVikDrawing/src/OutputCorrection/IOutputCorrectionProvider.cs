/*
 * Hands out an IOutputCorrection object through GetOutputCorrection.
 */
namespace BriveVik.Drawing.OutputCorrection
{
    public interface IOutputCorrectionProvider
    {
        IOutputCorrection GetOutputCorrection();
    }
}
