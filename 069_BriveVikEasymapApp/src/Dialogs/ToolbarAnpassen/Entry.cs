/*
 * A mutable record for one toolbar candidate: the dialog fills it, and Key together with
 * EntrySource identifies it as either a command name or a toolstrip item name.
 */
using BriveVik.Common.Graphics;

namespace BriveVik.Easymap.App.Dialogs.ToolbarAnpassen
{
    [System.Diagnostics.DebuggerDisplay("Caption={Caption}, EntrySource = {EntrySource}")]
    public class Entry
    {
        public string Caption { get; set; }
        public string Category { get; set; }
        public IIconProvider IconProvider { get; set; }
        public string Key { get; set; }
        public bool Checked { get; set; }
        public bool Enabled { get; set; }
        public int SortIndex { get; set; }
        public EntrySources EntrySource { get; set; }
    }
}
