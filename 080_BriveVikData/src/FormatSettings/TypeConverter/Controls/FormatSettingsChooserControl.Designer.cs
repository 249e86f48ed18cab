namespace BriveVik.Data.FormatSettings.TypeConverter.Controls
{
	partial class FormatSettingsChooserControl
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormatSettingsChooserControl));
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonEditFormatSettings = new System.Windows.Forms.ToolStripButton();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Right;
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripButtonEditFormatSettings});
			this.toolStrip1.Location = new System.Drawing.Point(137, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(32, 115);
			this.toolStrip1.TabIndex = 0;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// toolStripButtonEditFormatSettings
			// 
			this.toolStripButtonEditFormatSettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripButtonEditFormatSettings.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonEditFormatSettings.Image")));
			this.toolStripButtonEditFormatSettings.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonEditFormatSettings.Name = "toolStripButtonEditFormatSettings";
			this.toolStripButtonEditFormatSettings.Size = new System.Drawing.Size(29, 19);
			this.toolStripButtonEditFormatSettings.Text = "...";
			this.toolStripButtonEditFormatSettings.Click += new System.EventHandler(this.toolStripButtonEditFormatSettings_Click);
			// 
			// listBox1
			// 
			this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listBox1.FormattingEnabled = true;
			this.listBox1.Location = new System.Drawing.Point(0, 0);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(137, 115);
			this.listBox1.TabIndex = 1;
			this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
			// 
			// FormatSettingsChooserControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.listBox1);
			this.Controls.Add(this.toolStrip1);
			this.Name = "FormatSettingsChooserControl";
			this.Size = new System.Drawing.Size(169, 115);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton toolStripButtonEditFormatSettings;
		private System.Windows.Forms.ListBox listBox1;
	}
}
