namespace BriveVik.Easymap.Publisher
{
	partial class frmPage_02_ChoosePublishType
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPage_02_ChoosePublishType));
			this.cmdReplace = new BriveVik.Common.Controls.CommandLink();
			this.cmdNew = new BriveVik.Common.Controls.CommandLink();
			this.cmdCopy = new BriveVik.Common.Controls.CommandLink();
			this.emToolbar2 = new BriveVik.Easymap.Controls.Toolstrips.EMToolbar();
			this.btnLoginControl = new System.Windows.Forms.ToolStripDropDownButton();
			this.emToolbar2.SuspendLayout();
			this.SuspendLayout();
			// 
			// cmdReplace
			// 
			resources.ApplyResources(this.cmdReplace, "cmdReplace");
			this.cmdReplace.Image = BriveVik.Easymap.Publisher.Properties.Resources.page02_publishReplace;
			this.cmdReplace.Name = "cmdReplace";
			this.cmdReplace.Click += new System.EventHandler(this.cmdReplace_Click);
			// 
			// cmdNew
			// 
			resources.ApplyResources(this.cmdNew, "cmdNew");
			this.cmdNew.Image = BriveVik.Easymap.Publisher.Properties.Resources.page02_publishNew;
			this.cmdNew.Name = "cmdNew";
			this.cmdNew.Click += new System.EventHandler(this.cmdNew_Click);
			// 
			// cmdCopy
			// 
			resources.ApplyResources(this.cmdCopy, "cmdCopy");
			this.cmdCopy.Image = BriveVik.Easymap.Publisher.Properties.Resources.page02_publishReplace;
			this.cmdCopy.Name = "cmdCopy";
			this.cmdCopy.Click += new System.EventHandler(this.cmdCopy_Click);
			// 
			// emToolbar2
			// 
			resources.ApplyResources(this.emToolbar2, "emToolbar2");
			this.emToolbar2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.btnLoginControl});
			this.emToolbar2.Name = "emToolbar2";
			// 
			// btnLoginControl
			// 
			resources.ApplyResources(this.btnLoginControl, "btnLoginControl");
			this.btnLoginControl.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.btnLoginControl.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.btnLoginControl.Name = "btnLoginControl";
			this.btnLoginControl.Padding = new System.Windows.Forms.Padding(1);
			// 
			// frmPage_02_ChoosePublishType
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CanFinish = false;
			this.Controls.Add(this.emToolbar2);
			this.Controls.Add(this.cmdReplace);
			this.Controls.Add(this.cmdCopy);
			this.Controls.Add(this.cmdNew);
			this.Name = "frmPage_02_ChoosePublishType";
			this.PageActivating += new System.EventHandler(this.frmPage_02_ChoosePublishType_PageActivating);
			this.NextPressed += new System.ComponentModel.CancelEventHandler(this.frmPage_02_ChoosePublishType_NextPressed);
			this.emToolbar2.ResumeLayout(false);
			this.emToolbar2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private BriveVik.Common.Controls.CommandLink cmdReplace;
		private BriveVik.Common.Controls.CommandLink cmdNew;
		private BriveVik.Common.Controls.CommandLink cmdCopy;
		private BriveVik.Easymap.Controls.Toolstrips.EMToolbar emToolbar2;
		private System.Windows.Forms.ToolStripDropDownButton btnLoginControl;
	}
}
