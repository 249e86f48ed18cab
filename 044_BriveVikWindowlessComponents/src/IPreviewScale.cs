/*
 * Internal contract: a pair of scales (scaleWe, scaleNs) for a viewport, and a maximum supported
 * scale.
 */
using BriveVik.Drawing.Drawing2D;


namespace BriveVik.WindowlessComponents
{
    internal interface IPreviewScale
    {
        (float scaleWe, float scaleNs) CalcScalesForViewport(ParallelogramF viewport);
        float GetMaxSupportedScale();
    }
}
