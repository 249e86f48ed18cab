namespace BriveVik.Easymap.Publisher
{
	public partial class frmPage_04_Preview_TabLegend_Additional : System.Windows.Forms.Form
	{

		// Form overrides dispose to clean up the component list.
		[global::System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		// Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;

		// NOTE: The following procedure is required by the Windows Form Designer
		// It can be modified using the Windows Form Designer.  
		// Do not modify it using the code editor.
		[global::System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPage_04_Preview_TabLegend_Additional));
			this.ttPreview = new System.Windows.Forms.ToolTip(this.components);
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnOk = new System.Windows.Forms.Button();
			this.panelLegends = new System.Windows.Forms.Panel();
			this.btnAdditionalLegends = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.panelLegends.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Controls.Add(this.btnOk);
			this.panel1.Name = "panel1";
			this.ttPreview.SetToolTip(this.panel1, resources.GetString("panel1.ToolTip"));
			// 
			// btnOk
			// 
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnOk.Name = "btnOk";
			this.ttPreview.SetToolTip(this.btnOk, resources.GetString("btnOk.ToolTip"));
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// panelLegends
			// 
			resources.ApplyResources(this.panelLegends, "panelLegends");
			this.panelLegends.Controls.Add(this.btnAdditionalLegends);
			this.panelLegends.Name = "panelLegends";
			this.ttPreview.SetToolTip(this.panelLegends, resources.GetString("panelLegends.ToolTip"));
			// 
			// btnAdditionalLegends
			// 
			resources.ApplyResources(this.btnAdditionalLegends, "btnAdditionalLegends");
			this.btnAdditionalLegends.Name = "btnAdditionalLegends";
			this.ttPreview.SetToolTip(this.btnAdditionalLegends, resources.GetString("btnAdditionalLegends.ToolTip"));
			this.btnAdditionalLegends.UseVisualStyleBackColor = true;
			// 
			// frmPage_04_Preview_TabLegend_Additional
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnOk;
			this.Controls.Add(this.panelLegends);
			this.Controls.Add(this.panel1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmPage_04_Preview_TabLegend_Additional";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ttPreview.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.Load += new System.EventHandler(this.frmPage_04_Preview_TabLegend_Additional_Load);
			this.panel1.ResumeLayout(false);
			this.panelLegends.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.ToolTip ttPreview;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Panel panelLegends;
		private System.Windows.Forms.Button btnAdditionalLegends;
	}
}
