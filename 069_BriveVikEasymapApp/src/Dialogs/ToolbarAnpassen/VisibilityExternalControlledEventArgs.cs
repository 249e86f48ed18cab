using System;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.Dialogs.ToolbarAnpassen
{
    /// <summary>
    /// Asks whether the visibility of a toolbar item is controlled from outside (by a plugin) and
    /// not by the toolbar customisation.
    /// </summary>
    public class VisibilityExternalControlledEventArgs : EventArgs
    {
        public VisibilityExternalControlledEventArgs(ToolStripItem toolStripItem)
        {
            ToolStripItem = toolStripItem;
        }

        public ToolStripItem ToolStripItem { get; private set; }

        public bool ExternalControlledVisibility { get; set; }
    }
}
