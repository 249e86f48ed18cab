/*
 * IRectBound exposes a read-only placement rectangle, and IPlaceable redeclares it with new to add
 * a setter.
 */
using BriveVik.Drawing;

namespace BriveVik.Common.Interfaces.ControlBehaviour {
    public interface IRectBound {
        RectangleF ParentPlacement
        {
            get;
        }
    }

    public interface IPlaceable: IRectBound {
        new RectangleF ParentPlacement
        {
            get;
            set;
        }
    }
}
