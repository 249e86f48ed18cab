/*
 * Tests whether a pen is displayable and adjusts a pen in place.
 */
namespace BriveVik.Drawing.OutputCorrection
{
    public interface IOutputCorrection
    {
        bool IsDisplayable(Pen p);
        void MakeDisplayable(Pen p);
    }
}
