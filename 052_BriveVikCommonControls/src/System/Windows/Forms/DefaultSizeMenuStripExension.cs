/*
 * Extends ContextMenuStrip with a check that hands its items to DefaultSizeMenuStrip's padding
 * setter, using the preferred border width.
 */
using BriveVik.Common.Controls.Toolstrips;

namespace System.Windows.Forms
{
    public static class DefaultSizeMenuStripExension
    {
        public static void CheckItemSizes(this ContextMenuStrip cmi)
        {
            // A null menu throws a NullReferenceException here, because Items is read directly.
            DefaultSizeMenuStrip.SetMenuPaddingsRecursive(cmi.Items, DefaultSizeMenuStrip.PreferredBorderWidth);
        }
    }
}
