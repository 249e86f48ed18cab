/*
 * Creates a command-bound button, drop-down button or menu item around the given command. The
 * factory keeps no state, so the single shared Instance can serve every caller.
 */
using System.Windows.Forms;

namespace BriveVik.Common.CommandSupport.Controls
{
    /// <summary>
    /// Creates the standard command-bound tool strip items.
    /// </summary>
    public class DefaultToolstripItemFactory : IToolstripItemFactory
    {
        /// <summary>
        /// Helper uses this instance as its default factory and falls back to it whenever a null
        /// factory is set.
        /// </summary>
        public static readonly DefaultToolstripItemFactory Instance = new DefaultToolstripItemFactory();

        public ToolStripButton CreateToolstripButton(Command c)
        {
            return new CommandBoundToolstripButton(c);
        }

        public ToolStripDropDownButton CreateToolStripDropDownButton(Command c)
        {
            return new CommandBoundToolStripDropDownButton(c);
        }

        public ToolStripMenuItem CreateToolstripMenuItem(Command c)
        {
            return new CommandBoundToolStripMenuItem(c);
        }
    }
}
