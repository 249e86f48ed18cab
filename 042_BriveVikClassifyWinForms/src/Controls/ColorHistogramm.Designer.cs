namespace BriveVik.Classify.WinForms.Controls
{
	partial class ColorHistogramm
	{
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			this.panel1 = new BriveVik.Common.Controls.Containers.FlickerFreePanel();
			this.labelMax = new System.Windows.Forms.Label();
			this.labelMitte = new System.Windows.Forms.Label();
			this.labelMin = new System.Windows.Forms.Label();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(61, 402);
			this.panel1.TabIndex = 0;
			this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
			this.panel1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDoubleClick);
			// 
			// labelMax
			// 
			this.labelMax.AutoSize = true;
			this.labelMax.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelMax.Location = new System.Drawing.Point(3, 389);
			this.labelMax.Name = "labelMax";
			this.labelMax.Size = new System.Drawing.Size(53, 13);
			this.labelMax.TabIndex = 2;
			this.labelMax.Text = "1";
			// 
			// labelMitte
			// 
			this.labelMitte.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)));
			this.labelMitte.AutoSize = true;
			this.labelMitte.Location = new System.Drawing.Point(3, 194);
			this.labelMitte.Name = "labelMitte";
			this.labelMitte.Size = new System.Drawing.Size(22, 13);
			this.labelMitte.TabIndex = 3;
			this.labelMitte.Text = "0,5";
			// 
			// labelMin
			// 
			this.labelMin.AutoSize = true;
			this.labelMin.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelMin.Location = new System.Drawing.Point(3, 0);
			this.labelMin.Name = "labelMin";
			this.labelMin.Size = new System.Drawing.Size(53, 13);
			this.labelMin.TabIndex = 1;
			this.labelMin.Text = "0";
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.labelMitte, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.labelMax, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.labelMin, 0, 0);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(61, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 49.99999F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(59, 402);
			this.tableLayoutPanel1.TabIndex = 4;
			// 
			// ColorHistogramm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Controls.Add(this.panel1);
			this.Name = "ColorHistogramm";
			this.Size = new System.Drawing.Size(120, 402);
			this.Resize += new System.EventHandler(this.ColorHistogramm_Resize);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
		}

		private BriveVik.Common.Controls.Containers.FlickerFreePanel panel1;
		private System.Windows.Forms.Label labelMax;
		private System.Windows.Forms.Label labelMitte;
		private System.Windows.Forms.Label labelMin;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
	}
}
