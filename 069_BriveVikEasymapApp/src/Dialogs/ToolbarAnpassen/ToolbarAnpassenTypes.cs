/*
 * Types for toolbar entries: whether an entry comes from a Command or a ToolStripItem, a callback
 * returning a category for that pair, and a visibility event handler.
 */
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Easymap.App.Dialogs.ToolbarAnpassen {

    public enum EntrySources {
        Command = 0,
        ToolStripItem = 1
    }

    public delegate string ResolveCategory(Command c, ToolStripItem itm);

    public delegate void VisibilityExternalControlledEventHandler(object sender, VisibilityExternalControlledEventArgs e);
}
