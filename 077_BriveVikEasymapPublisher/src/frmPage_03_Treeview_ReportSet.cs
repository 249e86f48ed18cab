using System;
using System.Windows.Forms;
using BriveVik.Easymap.Publisher.Model;

namespace BriveVik.Easymap.Publisher
{
    /// <summary>
    /// Dialog that asks for the caption of a new report permission set.
    /// </summary>
    public partial class frmPage_03_Treeview_ReportSet : Form
    {
        /// <summary>
        /// Read by the FormClosing handler. btnOk sets it to false on invalid input, so the close
        /// that follows from its DialogResult.OK is cancelled.
        /// </summary>
        private bool CanClose = true;

        public frmPage_03_Treeview_ReportSet()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the current easyView instance that is controlled and initialized.
        /// </summary>
        public Management Management { get; set; }

        /// <summary>
        /// Gets the current ReportSetCaption Parameter when Ok was clicked.
        /// </summary>
        public string ReportSetCaption { get; private set; }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Check if the textbox is empty, then give a message and prevent closure.
            if (string.IsNullOrEmpty(txtReportSetCaption.Text))
            {
                MessageBox.Show(this.Management.Wizard, Resources.PermissionSetEmpty, Resources.PermissionSetEmptyCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                CanClose = false;
                return;
            }

            // Check if the caption is already in use for another report permission set, then give a message and prevent closure.
            bool hasReportSet = this.Management.HasReportPermissionSet(txtReportSetCaption.Text);
            if (hasReportSet)
            {
                CanClose = false;
                MessageBox.Show(this.Management.Wizard, string.Format(Resources.PermissionSetAvailable, txtReportSetCaption.Text), Resources.PermissionSetAvailableCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // valid, closure is allowed and can be asked for the user input
            CanClose = true;
            this.ReportSetCaption = txtReportSetCaption.Text;
            return;
        }

        /// <summary>
        /// btnOk has DialogResult.OK, so the form closes on its own after btnOk_Click returns.
        /// Cancelling here is the only thing that keeps the dialog open after a rejected caption.
        /// </summary>
        private void frmPage_03_Treeview_ReportSet_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = !CanClose;
            CanClose = true;
        }

        /// <summary>
        /// Resets the flag so Cancel, or Escape through CancelButton, still closes the dialog after
        /// a rejected OK.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            CanClose = true;
        }
    }
}
