namespace BriveVik.Data {
    partial class FormatSettingsDialog {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormatSettingsDialog));
            this.wizardPage1 = new BriveVik.Common.Controls.Wizard.WizardPage();
            this.panelFormat = new System.Windows.Forms.Panel();
            this.lstFormats = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.wizardPage1.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizardPage1
            // 
            this.wizardPage1.AccessibleDescription = null;
            this.wizardPage1.AccessibleName = null;
            resources.ApplyResources(this.wizardPage1, "wizardPage1");
            this.wizardPage1.BackgroundImage = null;
            this.wizardPage1.CanApply = false;
            this.wizardPage1.CaptionImage = null;
            this.wizardPage1.Controls.Add(this.panelFormat);
            this.wizardPage1.Controls.Add(this.lstFormats);
            this.wizardPage1.Controls.Add(this.label1);
            this.wizardPage1.Font = null;
            this.wizardPage1.Name = "wizardPage1";
            this.wizardPage1.ParentWizard = this;
            this.wizardPage1.ShowApply = false;
            this.wizardPage1.TabImage = null;
            // 
            // panelFormat
            // 
            this.panelFormat.AccessibleDescription = null;
            this.panelFormat.AccessibleName = null;
            resources.ApplyResources(this.panelFormat, "panelFormat");
            this.panelFormat.BackgroundImage = null;
            this.panelFormat.Font = null;
            this.panelFormat.Name = "panelFormat";
            // 
            // lstFormats
            // 
            this.lstFormats.AccessibleDescription = null;
            this.lstFormats.AccessibleName = null;
            resources.ApplyResources(this.lstFormats, "lstFormats");
            this.lstFormats.BackgroundImage = null;
            this.lstFormats.Font = null;
            this.lstFormats.FormattingEnabled = true;
            this.lstFormats.Name = "lstFormats";
            this.lstFormats.SelectedIndexChanged += new System.EventHandler(this.lstFormats_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Font = null;
            this.label1.Name = "label1";
            // 
            // tabPage1
            // 
            this.tabPage1.AccessibleDescription = null;
            this.tabPage1.AccessibleName = null;
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.BackgroundImage = null;
            this.tabPage1.Font = null;
            this.tabPage1.Name = "tabPage1";
            // 
            // tabPage2
            // 
            this.tabPage2.AccessibleDescription = null;
            this.tabPage2.AccessibleName = null;
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.BackgroundImage = null;
            this.tabPage2.Font = null;
            this.tabPage2.Name = "tabPage2";
            // 
            // tabPage3
            // 
            this.tabPage3.AccessibleDescription = null;
            this.tabPage3.AccessibleName = null;
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.BackgroundImage = null;
            this.tabPage3.Font = null;
            this.tabPage3.Name = "tabPage3";
            // 
            // tabPage4
            // 
            this.tabPage4.AccessibleDescription = null;
            this.tabPage4.AccessibleName = null;
            resources.ApplyResources(this.tabPage4, "tabPage4");
            this.tabPage4.BackgroundImage = null;
            this.tabPage4.Font = null;
            this.tabPage4.Name = "tabPage4";
            // 
            // FormatSettingsDialog
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.Name = "FormatSettingsDialog";
            this.Title = null;
            this.WizardMode = BriveVik.Common.Controls.Wizard.WizardModes.Tabbed;
            this.Load += new System.EventHandler(this.FormatSettingsDialog_Load);
            this.wizardPage1.ResumeLayout(false);
            this.wizardPage1.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion

		private BriveVik.Common.Controls.Wizard.WizardPage wizardPage1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox lstFormats;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.Panel panelFormat;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.TabPage tabPage4;
	}
}
