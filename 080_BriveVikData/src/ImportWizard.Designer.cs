namespace BriveVik.Data
{
	partial class ImportWizard
	{
		/// <summary>
		/// 
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// 
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportWizard));
			this.SuspendLayout();
			// 
			// ImportWizard
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.Font = null;
			this.Icon = null;
			this.Name = "ImportWizard";
			this.Finish += new System.ComponentModel.CancelEventHandler(this.ImportWizard_Finish);
			this.ResumeLayout(false);
		}
	}
}
