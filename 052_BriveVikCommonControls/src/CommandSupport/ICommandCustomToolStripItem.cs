using System.Windows.Forms;

namespace BriveVik.Common.Controls.CommandSupport
{
    /// <summary>
    /// Implemented by command using optional interface <see cref="ICommandCustomToolStripItem"/>
    /// </summary>
    public interface ICommandCustomToolStripItem
    {
        /// <summary>
        /// Create item for normal toolstrip.
        /// </summary>
        /// <returns>The item.</returns>
        ToolStripItem CreateToolStripItem();

        /// <summary>
        /// Create item for context menu or drop down menu.
        /// </summary>
        /// <returns>The item.</returns>
        ToolStripMenuItem CreateToolStripMenuItem();
    }
}
