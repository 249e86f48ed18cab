using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.Dialogs.TemporaryTableImport
{
    /// <summary>
    /// Button of a page with a table choice, placed on the page like any control: its drop-down
    /// offers to import a new table (import wizard) or to take one from the clipboard. The
    /// TemporaryTableManager it is given to does the work.
    /// </summary>
    public class InsertTempDataTableButton : UserControl
    {
        private ToolStrip m_toolStrip;
        private ToolStripDropDownButton m_button;

        public InsertTempDataTableButton()
        {
            m_toolStrip = new ToolStrip();
            m_toolStrip.Dock = DockStyle.Fill;
            m_toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            m_toolStrip.RenderMode = ToolStripRenderMode.System;

            m_button = new ToolStripDropDownButton();
            m_button.Text = "Tabelle einfügen";
            m_button.ToolTipText = m_button.Text;
            m_button.Image = new Bitmap(16, 16);
            ImportItem = new ToolStripMenuItem("Tabelle importieren...");
            ClipboardItem = new ToolStripMenuItem("Tabelle aus der Zwischenablage");
            m_button.DropDownItems.Add(ImportItem);
            m_button.DropDownItems.Add(ClipboardItem);
            m_button.DropDownOpening += (s, e) => ClipboardItem.Enabled = Clipboard.ContainsText();

            m_toolStrip.Items.Add(m_button);
            Controls.Add(m_toolStrip);
            Size = new Size(40, 25);
        }

        /// <summary>
        /// How the button shows itself (image, text or both).
        /// </summary>
        [DefaultValue(ToolStripItemDisplayStyle.ImageAndText)]
        public ToolStripItemDisplayStyle DisplayStyle
        {
            get { return m_button.DisplayStyle; }
            set { m_button.DisplayStyle = value; }
        }

        /// <summary>
        /// The strip that holds the button.
        /// </summary>
        internal ToolStrip Owner
        {
            get { return m_toolStrip; }
        }

        internal ToolStripMenuItem ImportItem { get; private set; }

        internal ToolStripMenuItem ClipboardItem { get; private set; }
    }
}
