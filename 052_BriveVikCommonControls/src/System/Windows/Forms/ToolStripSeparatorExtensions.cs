namespace System.Windows.Forms
{
    /// <summary>
    /// Hides separators that would stand at the start, at the end or next to another separator.
    /// Only the items' own visibility setting counts, so it can be run again after commands
    /// changed the visibility of items.
    /// </summary>
    public static class ToolStripSeparatorExtensions
    {
        public static void RemoveDuplicateSeparators(this ToolStrip toolStrip)
        {
            if (toolStrip == null)
                return;
            toolStrip.Items.RemoveDuplicateSeparators();
        }

        public static void RemoveDuplicateSeparators(this ToolStripItemCollection items)
        {
            if (items == null)
                return;
            ToolStripSeparator pending = null;
            bool anyVisibleBefore = false;
            foreach (ToolStripItem item in items)
            {
                var separator = item as ToolStripSeparator;
                if (separator != null)
                {
                    separator.Available = false;
                    if (anyVisibleBefore && pending == null)
                        pending = separator;
                    continue;
                }
                if (!item.Available)
                    continue;
                if (pending != null)
                {
                    pending.Available = true;
                    pending = null;
                }
                anyVisibleBefore = true;
            }
        }
    }
}
