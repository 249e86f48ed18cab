namespace BriveVik.Data.Providers.SQLServerDataProvider
{
	partial class SQLServerDataProviderPage2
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SQLServerDataProviderPage2));
			this.SuspendLayout();
			// 
			// comboTyp
			// 
			this.comboTyp.Items.AddRange(new object[] {
			resources.GetString("comboTyp.Items"),
			resources.GetString("comboTyp.Items1")});
			// 
			// SQLServerDataProviderPage2
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "SQLServerDataProviderPage2";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
