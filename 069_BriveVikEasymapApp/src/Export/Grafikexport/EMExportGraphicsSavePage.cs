/*
 * Extends the file-save wizard page with one checkbox, whose state is exposed as OpenInBrowser.
 * The constructor builds the controls first and then ticks the box, so opening in the browser is
 * on by default.
 */
using System.Windows.Forms;

namespace BriveVik.Easymap.App.Export.Grafikexport
{
	/// <summary>
	/// Represents a wizard page where users could save the file.
	/// </summary>
	public class EMExportGraphicsSavePage : BriveVik.Common.Controls.Wizard.Special.FileSaveWizardPage
    {
        private CheckBox chkOpenBrowser = null;

        public EMExportGraphicsSavePage()
        {
            InitializeComponent();
            this.OpenInBrowser = true;
        }

        #region Public Members

        public bool OpenInBrowser
        {
            get { return chkOpenBrowser.Checked; }
            set { chkOpenBrowser.Checked = value; }
        } 

        #endregion Public Members

        #region Windows Forms Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EMExportGraphicsSavePage));
            this.chkOpenBrowser = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // chkOpenBrowser
            // 
            resources.ApplyResources(this.chkOpenBrowser, "chkOpenBrowser");
            this.chkOpenBrowser.Name = "chkOpenBrowser";
            this.chkOpenBrowser.UseVisualStyleBackColor = true;
            // 
            // EMExportGraphicsSavePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkOpenBrowser);
            this.Name = "EMExportGraphicsSavePage";
            this.Controls.SetChildIndex(this.chkOpenBrowser, 0);
            this.Controls.SetChildIndex(this.filecomboBox, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
