using System;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Dialogs
{
	partial class UrlOpenDialog : Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Windows Form-Designer generierter Code

		private FlowLayoutPanel flowLayoutPanel1;
		private Button btnDurchsuchen;
		private Button btnCancel;
		private Button btnOk;
		private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbUrl;
		private Label label1;
		private PictureBox pictureBox1;
		private Label lblText;
		private BriveVik.Common.Utilities.UI_Helper.MRUList.MRUList mruList1;

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UrlOpenDialog));
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.btnDurchsuchen = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.cmbUrl = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
			this.label1 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.lblText = new System.Windows.Forms.Label();
			this.mruList1 = new BriveVik.Common.Utilities.UI_Helper.MRUList.MRUList(this.components);
			this.flowLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Controls.Add(this.btnDurchsuchen);
			this.flowLayoutPanel1.Controls.Add(this.btnCancel);
			this.flowLayoutPanel1.Controls.Add(this.btnOk);
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// btnDurchsuchen
			// 
			this.btnDurchsuchen.DialogResult = System.Windows.Forms.DialogResult.Ignore;
			resources.ApplyResources(this.btnDurchsuchen, "btnDurchsuchen");
			this.btnDurchsuchen.Name = "btnDurchsuchen";
			this.btnDurchsuchen.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.Name = "btnOk";
			this.btnOk.UseVisualStyleBackColor = true;
			// 
			// cmbUrl
			// 
			resources.ApplyResources(this.cmbUrl, "cmbUrl");
			this.cmbUrl.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.cmbUrl.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.AllUrl;
			this.cmbUrl.FormattingEnabled = true;
			this.cmbUrl.Name = "cmbUrl";
			this.cmbUrl.TextChanged += new System.EventHandler(this.cmbUrl_TextChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// lblText
			// 
			resources.ApplyResources(this.lblText, "lblText");
			this.lblText.Name = "lblText";
			// 
			// mruList1
			// 
			this.mruList1.MaxItems = 8;
			this.mruList1.SubKey = "MRU\\URL_OPEN";
			// 
			// UrlOpenDialog
			// 
			this.AcceptButton = this.btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.lblText);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cmbUrl);
			this.Controls.Add(this.flowLayoutPanel1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UrlOpenDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.UrlOpenDialog_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UrlOpenDialog_FormClosing);
			this.flowLayoutPanel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
