namespace BriveVik.Data.Providers.SQLServerDataProvider
{
	partial class SQLServerDataProviderPage1
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBox1;
		private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbServers;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupUserData;
		private System.Windows.Forms.TextBox txtUsername;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RadioButton radioSQL;
		private System.Windows.Forms.RadioButton radioWindows;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btnRefresh;
		private System.Windows.Forms.Label label4;
		private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbDatabases;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ToolTip toolTip1;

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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SQLServerDataProviderPage1));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.cmbDatabases = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
			this.cmbServers = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.btnRefresh = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.groupUserData = new System.Windows.Forms.GroupBox();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.txtUsername = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.radioSQL = new System.Windows.Forms.RadioButton();
			this.radioWindows = new System.Windows.Forms.RadioButton();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupUserData.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.cmbDatabases);
			this.groupBox1.Controls.Add(this.cmbServers);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.btnRefresh);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// cmbDatabases
			// 
			resources.ApplyResources(this.cmbDatabases, "cmbDatabases");
			this.cmbDatabases.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbDatabases.FormattingEnabled = true;
			this.cmbDatabases.Name = "cmbDatabases";
			this.cmbDatabases.DropDown += new System.EventHandler(this.cmbDatabases_DropDown);
			this.cmbDatabases.SelectedIndexChanged += new System.EventHandler(this.cmbDatabases_SelectedIndexChanged);
			// 
			// cmbServers
			// 
			resources.ApplyResources(this.cmbServers, "cmbServers");
			this.cmbServers.FormattingEnabled = true;
			this.cmbServers.Name = "cmbServers";
			this.cmbServers.DropDown += new System.EventHandler(this.cmbServers_DropDown);
			this.cmbServers.SelectedIndexChanged += new System.EventHandler(this.cmbServers_SelectedIndexChanged);
			this.cmbServers.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.cmbServers_PreviewKeyDown);
			this.cmbServers.Validated += new System.EventHandler(this.cmbServers_Validated);
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// btnRefresh
			// 
			resources.ApplyResources(this.btnRefresh, "btnRefresh");
			this.btnRefresh.Name = "btnRefresh";
			this.toolTip1.SetToolTip(this.btnRefresh, resources.GetString("btnRefresh.ToolTip"));
			this.btnRefresh.UseVisualStyleBackColor = true;
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// groupBox2
			// 
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Controls.Add(this.groupUserData);
			this.groupBox2.Controls.Add(this.radioSQL);
			this.groupBox2.Controls.Add(this.radioWindows);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// groupUserData
			// 
			resources.ApplyResources(this.groupUserData, "groupUserData");
			this.groupUserData.Controls.Add(this.txtPassword);
			this.groupUserData.Controls.Add(this.txtUsername);
			this.groupUserData.Controls.Add(this.label2);
			this.groupUserData.Controls.Add(this.label1);
			this.groupUserData.Name = "groupUserData";
			this.groupUserData.TabStop = false;
			// 
			// txtPassword
			// 
			resources.ApplyResources(this.txtPassword, "txtPassword");
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.UseSystemPasswordChar = true;
			this.txtPassword.TextChanged += new System.EventHandler(this.txtUsername_TextChanged);
			// 
			// txtUsername
			// 
			resources.ApplyResources(this.txtUsername, "txtUsername");
			this.txtUsername.Name = "txtUsername";
			this.txtUsername.TextChanged += new System.EventHandler(this.txtUsername_TextChanged);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// radioSQL
			// 
			resources.ApplyResources(this.radioSQL, "radioSQL");
			this.radioSQL.Name = "radioSQL";
			this.radioSQL.TabStop = true;
			this.radioSQL.UseVisualStyleBackColor = true;
			this.radioSQL.CheckedChanged += new System.EventHandler(this.radioSQL_CheckedChanged);
			// 
			// radioWindows
			// 
			resources.ApplyResources(this.radioWindows, "radioWindows");
			this.radioWindows.Checked = true;
			this.radioWindows.Name = "radioWindows";
			this.radioWindows.TabStop = true;
			this.radioWindows.UseVisualStyleBackColor = true;
			this.radioWindows.CheckedChanged += new System.EventHandler(this.radioWindows_CheckedChanged);
			// 
			// SQLServerDataProviderPage1
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CanFinish = false;
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Name = "SQLServerDataProviderPage1";
			this.PageActivating += new System.EventHandler(this.SQLServerDataProviderPage1_PageActivating);
			this.CancelPressed += new System.ComponentModel.CancelEventHandler(this.SQLServerDataProviderPage1_CancelPressed);
			this.ValidatingPage += new System.ComponentModel.CancelEventHandler(this.SQLServerDataProviderPage1_ValidatingPage);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupUserData.ResumeLayout(false);
			this.groupUserData.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
