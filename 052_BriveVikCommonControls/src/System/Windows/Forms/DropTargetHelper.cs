using System.Runtime.InteropServices;
using BriveVik.Common.Controls.DragDrop.ShellStyle.Internal;
using DragDropLib;

namespace System.Windows.Forms
{
    /// <summary>
    /// Passes the drag events of a drop target on to the shell, so the drag image is drawn over
    /// the target. Does nothing where the shell helper is not available.
    /// </summary>
    public static class DropTargetHelper
    {
        private static IDropTargetHelper Helper
        {
            get { return ShellDragDropHelperFactory.Instance as IDropTargetHelper; }
        }

        public static void DragEnter(Control control, IDataObject data, BriveVik.Drawing.Point cursorOffset, DragDropEffects effect)
        {
            var helper = Helper;
            if (helper != null)
                helper.DragEnter(control, data, cursorOffset, effect);
        }

        public static void DragOver(BriveVik.Drawing.Point cursorOffset, DragDropEffects effect)
        {
            var helper = Helper;
            if (helper != null)
                helper.DragOver(cursorOffset, effect);
        }

        public static void DragLeave(Control control)
        {
            var helper = Helper;
            if (helper == null)
                return;
            try
            {
                helper.DragLeave();
            }
            catch (Exception)
            {
                // Ignore exceptions for the drag helper.
            }
        }

        public static void Drop(IDataObject data, BriveVik.Drawing.Point cursorOffset, DragDropEffects effect)
        {
            var helper = Helper;
            if (helper != null)
                helper.Drop(data, cursorOffset, effect);
        }
    }
}
