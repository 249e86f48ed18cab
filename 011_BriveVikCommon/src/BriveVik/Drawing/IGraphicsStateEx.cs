/*
 * Read-only view of a saved graphics state: its transform matrix and its clip region.
 */
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Drawing {
    public interface IGraphicsStateEx {
        Matrix Matrix
        {
            get;
        }

        IRegion Clip
        {
            get;
        }
    }
}
