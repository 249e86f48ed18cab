/*
 * A fixed-size modal Yes/No dialog with two rich-text labels and a checkbox on a white panel;
 * Enter triggers Yes and Escape triggers No. Its texts and layout come from the form's resources,
 * and RememberResult exposes the checkbox state.
 */
#region Using Directives

using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Textfields;

#endregion

namespace BriveVik.Easymap.App.Factories.Dialogs
{
    public class DlgAskInsertTopografie : Form
    {
        #region Constructors

        public DlgAskInsertTopografie()
        {
            InitializeComponent();
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private RtfLabel rtfLabelInfo;
        private System.Windows.Forms.Button btnJa;
        private System.Windows.Forms.Button btnNo;
        private System.Windows.Forms.CheckBox cbMerken;
        private System.Windows.Forms.Panel panel1;
        private RtfLabel rtfLabel1;

        #region Properties

        /// <summary>
        /// Reads and writes the checkbox directly, so setting it before showing the dialog
        /// pre-ticks the box and reading it afterwards returns the user's choice.
        /// </summary>
        public bool RememberResult
        {
            get { return cbMerken.Checked; }
            set { cbMerken.Checked = value; }
        }

        #endregion
        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
              new System.ComponentModel.ComponentResourceManager(
                typeof(DlgAskInsertTopografie));
            btnJa = new System.Windows.Forms.Button();
            btnNo = new System.Windows.Forms.Button();
            this.cbMerken = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rtfLabel1 = new RtfLabel();
            this.rtfLabelInfo = new RtfLabel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnJa
            // 
            resources.ApplyResources(btnJa, "btnJa");
            btnJa.DialogResult = System.Windows.Forms.DialogResult.Yes;
            btnJa.Name = "btnJa";
            btnJa.UseVisualStyleBackColor = true;
            // 
            // btnNo
            // 
            resources.ApplyResources(btnNo, "btnNo");
            btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
            btnNo.Name = "btnNo";
            btnNo.UseVisualStyleBackColor = true;
            // 
            // cbMerken
            // 
            resources.ApplyResources(cbMerken, "cbMerken");
            cbMerken.Name = "cbMerken";
            cbMerken.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            resources.ApplyResources(panel1, "panel1");
            panel1.BackColor = System.Drawing.SystemColors.Window;
            panel1.Controls.Add(this.rtfLabel1);
            panel1.Controls.Add(cbMerken);
            panel1.Controls.Add(this.rtfLabelInfo);
            panel1.Name = "panel1";
            // 
            // rtfLabel1
            // 
            resources.ApplyResources(this.rtfLabel1, "rtfLabel1");
            this.rtfLabel1.ConvertSimpleHtmlTags = true;
            this.rtfLabel1.Name = "rtfLabel1";
            // 
            // rtfLabelInfo
            // 
            resources.ApplyResources(this.rtfLabelInfo, "rtfLabelInfo");
            this.rtfLabelInfo.ConvertSimpleHtmlTags = true;
            this.rtfLabelInfo.Name = "rtfLabelInfo";
            // 
            // DlgAskInsertTopografie
            // 
            this.AcceptButton = btnJa;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = btnNo;
            this.Controls.Add(panel1);
            this.Controls.Add(btnNo);
            this.Controls.Add(btnJa);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgAskInsertTopografie";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
