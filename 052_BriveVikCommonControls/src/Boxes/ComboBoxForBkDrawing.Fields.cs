using System.Drawing;

namespace BriveVik.Common.Controls.Boxes
{
    partial class ComboBoxForBkDrawing
    {
        /// <summary>
        /// Size of the control whose background is drawn; returned as the preferred size.
        /// </summary>
        private Size m_prefSize;

        /// <summary>
        /// Whether the combo box is drawn as focused.
        /// </summary>
        private bool m_bShowFocused;
    }
}
