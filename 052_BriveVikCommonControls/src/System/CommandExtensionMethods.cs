using System.Windows.Forms;
using BriveVik.Common.Controls.DragDrop.ShellStyle;
using BriveVik.Common.CommandSupport.Controls;


namespace System
{
    /// <summary>
    /// These helpers walk menu and toolbar items and call Update on each bound command. The window
    /// passed in is the one each command is updated against.
    /// </summary>
    public static class CommandExtensionMethods
    {
        /// <summary>
        /// Update the state if the MenuItem is associated with a command. Utilizres the current parent as IWin32Window
        /// </summary>
        /// <param name="item"></param>
        public static void UpdateCommandState(this ToolStripItem tsi)
        {
            // Owner is preferred, and the current parent is used when the item is not yet owned.
            // Either may be null.
            var wnd = tsi.Owner ?? tsi.GetCurrentParent();
            tsi.UpdateCommandState(wnd);
        }
        /// <summary>
        /// Update the state if the MenuItem is associated with a command. Utilizres the current parent as IWin32Window
        /// </summary>
        /// <param name="item"></param>
        public static void UpdateCommandState(this ToolStripDropDown cms)
        {
            // The drop-down is used as the window for all of its items.
            var cmsWnd = (IWin32Window)cms;
            foreach (ToolStripItem item in cms.Items)
            {
                UpdateCommandState(item, cmsWnd);
            }
        }
        /// <summary>
        /// Update the state if the MenuItem is associated with a command. Uses the passed IWin32Window
        /// </summary>
        /// <param name="item"></param>
        public static void UpdateCommandState(this ToolStripItem tsi, IWin32Window wnd)
        {
            tsi.UpdateCommandState(wnd, true);
        }

        /// <summary>
        /// Update the state if the MenuItem is associated with a command. Uses the passed IWin32Window
        /// </summary>
        /// <param name="item"></param>
        public static void UpdateCommandState(this ToolStripItem tsi, IWin32Window wnd, bool recursive)
        {
            // Items that are not bound to a command are skipped, but their sub-items are still
            // visited.
            var cmdButt = tsi as ICommandBoundToolstripItem;
            if (cmdButt?.Command != null)
            {
                cmdButt.Command.Update(wnd);
            }
            if (!recursive)
                return;
            if (tsi is ToolStripDropDownItem)
            {
                var tsddi = (ToolStripDropDownItem)tsi;
                // HasDropDownItems (not HasDropDown, which Mono lacks): a drop-down that was never
                // created or is empty has no items to visit either way.
                if (tsddi.HasDropDownItems)
                {
                    foreach (ToolStripItem item in tsddi.DropDownItems)
                    {
                        // This calls the overload that always recurses, so the whole sub-tree is
                        // visited whatever flag was given at the top level.
                        item.UpdateCommandState(wnd);
                    }
                }
            }
        }
        /// <summary>
        /// Update the state if all MenuItems are associated with a command. Uses the  ToolStrip as a window handle.
        /// </summary>
        /// <param name="item"></param>
        public static void UpdateCommandState(this ToolStrip ts)
        {
            // The toolstrip is used as the window for every top-level item and all nested items.
            ts.UpdateCommandState(ts);
        }

        /// <summary>
        /// Update the state if all MenuItems are associated with a command. Uses the passed  IWin32Window as a window handle.
        /// </summary>
        /// <param name="item"></param>
        public static void UpdateCommandState(this ToolStrip tsi, IWin32Window wnd)
        {
            foreach (ToolStripItem item in tsi.Items)
            {
                item.UpdateCommandState(wnd);
            }
        }
    }
}
