using System.Windows.Forms;
using BriveVik.Common.Controls.CommandSupport;

namespace BriveVik.Common.CommandSupport.Controls
{
    /// <summary>
    /// A <see cref="ToolStripItem"/> that can be bound to an <see cref="Command"/>.
    /// </summary>
    public interface ICommandBoundToolstripItem
    {
        /// <summary>
        /// The <see cref="Command"/> to which this item should be bound.
        /// </summary>
        Command Command { get; set; }
    }
}
