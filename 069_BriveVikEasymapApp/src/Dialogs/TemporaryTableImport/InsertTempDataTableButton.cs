using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.Dialogs.TemporaryTableImport
{
    /// <summary>
    /// Toolbar button of a page with a table choice: a new table is imported (import wizard) or
    /// taken from the clipboard. The TemporaryTableManager it is given to does the work.
    /// </summary>
    public class InsertTempDataTableButton : ToolStripDropDownButton
    {
        public InsertTempDataTableButton()
        {
            Text = "Tabelle einfügen";
            ToolTipText = Text;
            // Blank placeholder image.
            Image = new Bitmap(16, 16);
            ImportItem = new ToolStripMenuItem("Tabelle importieren...");
            ClipboardItem = new ToolStripMenuItem("Tabelle aus der Zwischenablage");
            DropDownItems.Add(ImportItem);
            DropDownItems.Add(ClipboardItem);
            DropDownOpening += (s, e) => ClipboardItem.Enabled = Clipboard.ContainsText();
        }

        internal ToolStripMenuItem ImportItem { get; private set; }

        internal ToolStripMenuItem ClipboardItem { get; private set; }
    }
}
