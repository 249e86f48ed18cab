/*
 * Tool window that shows an explaining text above a list of strings and closes with OK; the caller
 * sets InfoText and Items before showing it.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Easymap.Publisher
{
    /// <summary>
    /// Small window listing names (for example the users of a group) under an explaining text.
    /// </summary>
    public class frmPage_05_Settings_Info : Form
    {
        private readonly Label lblInfo;
        private readonly ListBox lbItems;
        private readonly Button btnClose;

        public frmPage_05_Settings_Info()
        {
            Size = new Size(360, 320);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            Padding = new Padding(8);

            lblInfo = new Label { Dock = DockStyle.Top, Height = 40 };
            lbItems = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            btnClose = new Button { Dock = DockStyle.Bottom, Text = "OK", DialogResult = DialogResult.OK };
            // Enter and Escape both press this button, so either one closes the window with
            // DialogResult.OK.
            btnClose.Click += (s, e) => Close();

            // The Top label is added last, so it is docked first, then the bottom button, and the
            // list fills what remains.
            Controls.Add(lbItems);
            Controls.Add(btnClose);
            Controls.Add(lblInfo);
            AcceptButton = btnClose;
            CancelButton = btnClose;
        }

        public string InfoText
        {
            get { return lblInfo.Text; }
            set { lblInfo.Text = value; }
        }

        /// <summary>
        /// Each get returns a new list copied from the box, so changing that list has no effect;
        /// assign a list to change the shown items. Assigning null just empties the box.
        /// </summary>
        public List<string> Items
        {
            get
            {
                var result = new List<string>();
                foreach (var item in lbItems.Items)
                {
                    result.Add(item as string);
                }
                return result;
            }
            set
            {
                lbItems.Items.Clear();
                if (value != null)
                {
                    foreach (var item in value)
                    {
                        lbItems.Items.Add(item);
                    }
                }
            }
        }
    }
}
