using System.Drawing;

namespace BriveVik.Common.Controls.Containers
{
    /// <summary>
    /// Adapts minimum size of the table layout panel. In combination with <see cref="LTableLayoutPanel"/> this will
    /// allows correct behaviour of the panel in DropDownPanel.
    /// </summary>
    /// <remarks>
    /// A TableLayoutPanel that does not have a <see cref="TableLayoutPanel.AutoSize"/> always returns wrong values:
    /// </remarks>
    /// <seealso cref="TableLayoutPanel.GetPreferredSize(Size)"/>
    public interface IMinimumSizeEx
    {
        /// <summary>
        /// Minimum size that needs no scrollbars, used instead of the preferred size reported by
        /// the panel.
        /// </summary>
        Size GetScrollFreeMinimumSize();

    }
}
