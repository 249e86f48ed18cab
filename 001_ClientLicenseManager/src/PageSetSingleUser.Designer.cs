namespace ClientLicenseManager
{
	partial class PageSetSingleUser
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageSetSingleUser));
			this.btnBrowse = new System.Windows.Forms.Button();
			this.txtLicFile = new System.Windows.Forms.TextBox();
			this.lblTilte = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnBrowse
			// 
			resources.ApplyResources(this.btnBrowse, "btnBrowse");
			this.btnBrowse.Image = Properties.Resources.Folder_Open_16x16;
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.UseVisualStyleBackColor = true;
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// txtLicFile
			// 
			resources.ApplyResources(this.txtLicFile, "txtLicFile");
			this.txtLicFile.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.txtLicFile.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
			this.txtLicFile.Name = "txtLicFile";
			this.txtLicFile.TextChanged += new System.EventHandler(this.txtLicFile_TextChanged);
			// 
			// lblTilte
			// 
			resources.ApplyResources(this.lblTilte, "lblTilte");
			this.lblTilte.Name = "lblTilte";
			// 
			// PageSetSingleUser
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.CanFinish = false;
			this.Controls.Add(this.lblTilte);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.txtLicFile);
			this.ForeColor = System.Drawing.Color.Black;
			this.Name = "PageSetSingleUser";
			this.PageActivating += new System.EventHandler(this.PageSetSingleUser_PageActivating);
			this.NextPressed += new System.ComponentModel.CancelEventHandler(this.PageSetSingleUser_NextPressed);
			this.ValidatingPage += new System.ComponentModel.CancelEventHandler(this.PageSetSingleUser_ValidatingPage);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.TextBox txtLicFile;
		private System.Windows.Forms.Label lblTilte;
	}
}
