using BriveVik.Common.CommandSupport.Controls;
using BriveVik.Common.Controls.CommandSupport.CommandUpdater;

namespace System.Windows.Forms
{
    /// <summary>
    /// Brings the items of a tool strip up to its current look and size (after scaling or a new
    /// renderer): command-bound items take their text and image again from the command, sized
    /// for the current image scaling size; then the strip is laid out again.
    /// </summary>
    public static class ToolStripUpdateItemsExtensions
    {
        public static void UpdateItems(this ToolStrip toolStrip)
        {
            if (toolStrip == null)
                return;
            toolStrip.SuspendLayout();
            try
            {
                foreach (ToolStripItem item in toolStrip.Items)
                    UpdateItem(item);
            }
            finally
            {
                toolStrip.ResumeLayout(true);
            }
            toolStrip.Invalidate();
        }

        private static void UpdateItem(ToolStripItem item)
        {
            var bound = item as ICommandBoundToolstripItem;
            if (bound != null && bound.Command != null)
                CommandToolStripSyncHelper.SyncCommandToToolStripItem(bound.Command, item);

            var dropDownItem = item as ToolStripDropDownItem;
            if (dropDownItem != null && dropDownItem.HasDropDownItems)
            {
                foreach (ToolStripItem child in dropDownItem.DropDownItems)
                    UpdateItem(child);
            }
        }
    }
}
