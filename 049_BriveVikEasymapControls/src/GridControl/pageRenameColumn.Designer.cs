namespace BriveVik.Easymap.Controls.GridControl
{
	partial class pageRenameColumn
	{
		private System.ComponentModel.IContainer components = null;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(pageRenameColumn));
			this.label1 = new System.Windows.Forms.Label();
			this.txtColumnName = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// txtColumnName
			// 
			resources.ApplyResources(this.txtColumnName, "txtColumnName");
			this.txtColumnName.Name = "txtColumnName";
			this.txtColumnName.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
			// 
			// pageRenameColumn
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.txtColumnName);
			this.Controls.Add(this.label1);
			this.Name = "pageRenameColumn";
			this.PageActivating += new System.EventHandler(this.pageRenameColumn_PageActivating);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtColumnName;
	}
}
