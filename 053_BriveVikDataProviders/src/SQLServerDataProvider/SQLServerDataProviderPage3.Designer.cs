namespace BriveVik.Data.Providers.SQLServerDataProvider
{
	partial class SQLServerDataProviderPage3
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SQLServerDataProviderPage3));
			this.SuspendLayout();
			// 
			// SQLServerDataProviderPage3
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "SQLServerDataProviderPage3";
			this.ResumeLayout(false);
		}
	}
}
