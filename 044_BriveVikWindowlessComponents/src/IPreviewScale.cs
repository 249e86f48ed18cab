using BriveVik.Drawing.Drawing2D;


namespace BriveVik.WindowlessComponents
{
    internal interface IPreviewScale
    {
        (float dx, float dy) CalcScalesForViewport(ParallelogramF viewport);
        float GetMaxSupportedScale();
    }
}
