namespace BriveVik.Classify.WinForms.Legends
{
	partial class Legend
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

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// Legend
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "Legend";
			this.Size = new System.Drawing.Size(366, 321);
			this.Resize += new System.EventHandler(this.Legend_Resize);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.Legend_Paint);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
