namespace ClientLicenseManager
{
	partial class PageDisplayLicense
	{
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageDisplayLicense));
			this.cmdChangeLicense = new BriveVik.Common.Controls.CommandLink();
			this.lblLicenseEditionText = new System.Windows.Forms.Label();
			this.lblNetworkPathText = new System.Windows.Forms.Label();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblEditionTitle = new System.Windows.Forms.Label();
			this.lblLicTitle = new System.Windows.Forms.Label();
			this.lblLicenseTypeText = new System.Windows.Forms.Label();
			this.lblNetworkPath = new System.Windows.Forms.Label();
			this.licEMEditor = new BriveVik.Common.Controls.License.LicXLicenseViewer();
			this.licDMEditor = new BriveVik.Common.Controls.License.LicXLicenseViewer();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// cmdChangeLicense
			// 
			resources.ApplyResources(this.cmdChangeLicense, "cmdChangeLicense");
			this.cmdChangeLicense.Name = "cmdChangeLicense";
			this.cmdChangeLicense.Click += new System.EventHandler(this.cmdChangeLicense_Click);
			// 
			// lblLicenseEditionText
			// 
			resources.ApplyResources(this.lblLicenseEditionText, "lblLicenseEditionText");
			this.lblLicenseEditionText.Name = "lblLicenseEditionText";
			// 
			// lblNetworkPathText
			// 
			resources.ApplyResources(this.lblNetworkPathText, "lblNetworkPathText");
			this.lblNetworkPathText.Name = "lblNetworkPathText";
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Controls.Add(this.lblTitle);
			this.flowLayoutPanel1.Controls.Add(this.lblEditionTitle);
			this.flowLayoutPanel1.Controls.Add(this.lblLicenseEditionText);
			this.flowLayoutPanel1.Controls.Add(this.lblLicTitle);
			this.flowLayoutPanel1.Controls.Add(this.lblLicenseTypeText);
			this.flowLayoutPanel1.Controls.Add(this.lblNetworkPath);
			this.flowLayoutPanel1.Controls.Add(this.lblNetworkPathText);
			this.flowLayoutPanel1.Controls.Add(this.licEMEditor);
			this.flowLayoutPanel1.Controls.Add(this.licDMEditor);
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// lblTitle
			// 
			resources.ApplyResources(this.lblTitle, "lblTitle");
			this.lblTitle.Name = "lblTitle";
			// 
			// lblEditionTitle
			// 
			resources.ApplyResources(this.lblEditionTitle, "lblEditionTitle");
			this.lblEditionTitle.Name = "lblEditionTitle";
			// 
			// lblLicTitle
			// 
			resources.ApplyResources(this.lblLicTitle, "lblLicTitle");
			this.lblLicTitle.Name = "lblLicTitle";
			// 
			// lblLicenseTypeText
			// 
			resources.ApplyResources(this.lblLicenseTypeText, "lblLicenseTypeText");
			this.lblLicenseTypeText.Name = "lblLicenseTypeText";
			// 
			// lblNetworkPath
			// 
			resources.ApplyResources(this.lblNetworkPath, "lblNetworkPath");
			this.lblNetworkPath.Name = "lblNetworkPath";
			// 
			// licEMEditor
			// 
			this.licEMEditor.LicXLicense = null;
			resources.ApplyResources(this.licEMEditor, "licEMEditor");
			this.licEMEditor.MinimumSize = new System.Drawing.Size(311, 60);
			this.licEMEditor.Name = "licEMEditor";
			// 
			// licDMEditor
			// 
			this.licDMEditor.LicXLicense = null;
			resources.ApplyResources(this.licDMEditor, "licDMEditor");
			this.licDMEditor.MinimumSize = new System.Drawing.Size(311, 60);
			this.licDMEditor.Name = "licDMEditor";
			// 
			// PageDisplayLicense
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.CanNext = false;
			this.Controls.Add(this.flowLayoutPanel1);
			this.Controls.Add(this.cmdChangeLicense);
			this.ForeColor = System.Drawing.Color.Black;
			this.MinimumSize = new System.Drawing.Size(370, 400);
			this.Name = "PageDisplayLicense";
			this.PageActivating += new System.EventHandler(this.PageDisplayLicense_PageActivating);
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion		
		private BriveVik.Common.Controls.CommandLink cmdChangeLicense;
		private System.Windows.Forms.Label lblLicenseEditionText;
		private System.Windows.Forms.Label lblNetworkPathText;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.Label lblNetworkPath;
		private BriveVik.Common.Controls.License.LicXLicenseViewer licEMEditor;
		private BriveVik.Common.Controls.License.LicXLicenseViewer licDMEditor;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblEditionTitle;
		private System.Windows.Forms.Label lblLicTitle;
		private System.Windows.Forms.Label lblLicenseTypeText;
		
	}
}
