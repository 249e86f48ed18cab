/*
 * Asks the user for a URL in a combo box filled from a most-recently-used list. OK stays disabled
 * while the text is empty, and the entered URL is added to that list only when the dialog closes
 * with OK.
 */
using System;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Dialogs
{
    public partial class UrlOpenDialog : Form 
	 {
        public UrlOpenDialog()
		  {
            InitializeComponent();
            // Runs the enable check once at construction so OK starts disabled for the empty text,
            // before any TextChanged event fires.
            cmbUrl_TextChanged(null, EventArgs.Empty);
        }

		  public string Title
		  {
				get { return lblText.Text; }
				set { lblText.Text = value; }
		  }

		  public string URL
		  {
				get { return cmbUrl.Text;  }
				set { cmbUrl.Text = value; }
		  }

        private void cmbUrl_TextChanged(object sender, EventArgs e)
        {
            btnOk.Enabled = !string.IsNullOrEmpty(cmbUrl.Text);
        }

        private void UrlOpenDialog_Load(object sender, EventArgs e)
        {
            mruList1.Load();
            cmbUrl.Items.Clear();
            foreach (BriveVik.Common.Utilities.IMRUItem imruItem in mruList1.Items)
                cmbUrl.Items.Add((object)imruItem.Filename);
        }

        private void UrlOpenDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult != DialogResult.OK)
                return;
            mruList1.AddFile(cmbUrl.Text, false);
        }
    }
}
