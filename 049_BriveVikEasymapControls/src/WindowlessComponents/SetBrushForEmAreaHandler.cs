using System.Drawing;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
    /// <summary>
    /// Assigns a Brush to an EMMapObjectWrapper's area; it is the setter counterpart of
    /// GetBrushForEmAreaHandler.
    /// </summary>
    public delegate void SetBrushForEmAreaHandler(EMMapObjectWrapper mow, Brush br);
}
