using System.Drawing;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
    /// <summary>
    /// Returns the Brush used for the area of an EMMapObjectWrapper.
    /// </summary>
    public delegate Brush GetBrushForEmAreaHandler(EMMapObjectWrapper mow);
}
