using System.Windows.Forms;

namespace BriveVik.Common.CommandSupport
{
    /// <summary>
    /// Implemented by toolstrip providers for commands.
    /// </summary>
    public interface IToolstripItemFactory
    {
        /// <summary>
        /// Creates a toolbar button bound to the given command.
        /// </summary>
        ToolStripButton CreateToolstripButton(Command c);


        ToolStripDropDownButton CreateToolStripDropDownButton(Command c);

        ToolStripMenuItem CreateToolstripMenuItem(Command c);


    }


}
