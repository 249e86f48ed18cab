/*
 * Yields every item of a tool strip depth first, each item before the items of its drop-down,
 * recursing into drop-down collections lazily as the caller enumerates.
 */
using System.Collections.Generic;

namespace System.Windows.Forms
{
    /// <summary>
    /// Enumerates all items of a tool strip, including those in the drop-downs of its items.
    /// </summary>
    public static class ToolStripAllItemsExtensions
    {
        public static IEnumerable<ToolStripItem> GetAllItemsRecursive(this ToolStrip toolStrip)
        {
            // A null strip gives an empty sequence rather than an exception.
            if (toolStrip == null)
                return new ToolStripItem[0];
            return GetAllItemsRecursive(toolStrip.Items);
        }

        private static IEnumerable<ToolStripItem> GetAllItemsRecursive(ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                yield return item;
                var dropDownItem = item as ToolStripDropDownItem;
                // Items without drop-down children are yielded without descending into them.
                if (dropDownItem != null && dropDownItem.HasDropDownItems)
                {
                    foreach (var child in GetAllItemsRecursive(dropDownItem.DropDownItems))
                        yield return child;
                }
            }
        }
    }
}
