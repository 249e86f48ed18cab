namespace ClientLicenseManager
{
	partial class PageSetTrial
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageSetTrial));
			this.cmdSelectStandard = new BriveVik.Common.Controls.CommandLink();
			this.cmdSelectDistrictManager = new BriveVik.Common.Controls.CommandLink();
			this.SuspendLayout();
			// 
			// cmdSelectStandard
			// 
			resources.ApplyResources(this.cmdSelectStandard, "cmdSelectStandard");
			this.cmdSelectStandard.Name = "cmdSelectStandard";
			this.cmdSelectStandard.Click += new System.EventHandler(this.cmdSelectStandard_Click);
			// 
			// cmdSelectDistrictManager
			// 
			resources.ApplyResources(this.cmdSelectDistrictManager, "cmdSelectDistrictManager");
			this.cmdSelectDistrictManager.Name = "cmdSelectDistrictManager";
			this.cmdSelectDistrictManager.Click += new System.EventHandler(this.cmdSelectDistrictManager_Click);
			// 
			// PageSetTrial
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.CanFinish = false;
			this.CanNext = false;
			this.Controls.Add(this.cmdSelectDistrictManager);
			this.Controls.Add(this.cmdSelectStandard);
			this.ForeColor = System.Drawing.Color.Black;
			this.MinimumSize = new System.Drawing.Size(370, 170);
			this.Name = "PageSetTrial";
			this.PageActivating += new System.EventHandler(this.PageSetTrial_PageActivating);
			this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.PageSetTrial_FinishPressed);
			this.ResumeLayout(false);
		}

		#endregion
		private BriveVik.Common.Controls.CommandLink cmdSelectStandard;
		private BriveVik.Common.Controls.CommandLink cmdSelectDistrictManager;
	}
}
