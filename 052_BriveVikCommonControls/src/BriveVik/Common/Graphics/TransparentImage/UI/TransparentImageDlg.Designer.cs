using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using BriveVik.Common.Controls.Dialogs;

using BriveVik.Common.Controls.Properties;

namespace BriveVik.Common.Graphics.TransparentImage.UI
{
	partial class TransparentImageDlg
	{
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			ImageSourceChanged = null;
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form-Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TransparentImageDlg));
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.btnSaveMetafile = new System.Windows.Forms.Button();
      this.btnPaste = new System.Windows.Forms.Button();
      this.btnCopy = new System.Windows.Forms.Button();
      this.checkBoxEmbedPicture = new System.Windows.Forms.CheckBox();
      this.btnBrowse = new System.Windows.Forms.Button();
      this.textBoxFilename = new System.Windows.Forms.TextBox();
      this.pictureBoxPreview = new System.Windows.Forms.PictureBox();
      this.contextMenuStripPreview = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.toolStripMenuItemSaveCurrent = new System.Windows.Forms.ToolStripMenuItem();
      this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.panel1 = new System.Windows.Forms.Panel();
      this.radioButtonDoNothing = new System.Windows.Forms.RadioButton();
      this.radioButtonReplaceOne = new System.Windows.Forms.RadioButton();
      this.radioButtonColorize = new System.Windows.Forms.RadioButton();
      this.btnChangeReplacementColor = new System.Windows.Forms.Button();
      this.btnOk = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.colorDialog1 = new System.Windows.Forms.ColorDialog();
      this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.groupBox1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPreview)).BeginInit();
      this.contextMenuStripPreview.SuspendLayout();
      this.groupBox2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
      this.SuspendLayout();
      // 
      // groupBox1
      // 
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Controls.Add(this.btnSaveMetafile);
      this.groupBox1.Controls.Add(this.btnPaste);
      this.groupBox1.Controls.Add(this.btnCopy);
      this.groupBox1.Controls.Add(this.checkBoxEmbedPicture);
      this.groupBox1.Controls.Add(this.btnBrowse);
      this.groupBox1.Controls.Add(this.textBoxFilename);
      this.groupBox1.Controls.Add(this.pictureBoxPreview);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // btnSaveMetafile
      // 
      resources.ApplyResources(this.btnSaveMetafile, "btnSaveMetafile");
      this.btnSaveMetafile.Image = BriveVik.Common.Controls.Properties.Resources.saveHS;
      this.btnSaveMetafile.Name = "btnSaveMetafile";
      this.toolTip1.SetToolTip(this.btnSaveMetafile, resources.GetString("btnSaveMetafile.ToolTip"));
      this.btnSaveMetafile.UseVisualStyleBackColor = true;
      this.btnSaveMetafile.Click += new System.EventHandler(this.btnSaveMetafile_Click);
      // 
      // btnPaste
      // 
      resources.ApplyResources(this.btnPaste, "btnPaste");
      this.btnPaste.Image = BriveVik.Common.Controls.Properties.Resources.PasteHS;
      this.btnPaste.Name = "btnPaste";
      this.toolTip1.SetToolTip(this.btnPaste, resources.GetString("btnPaste.ToolTip"));
      this.btnPaste.UseVisualStyleBackColor = true;
      this.btnPaste.Click += new System.EventHandler(this.btnPaste_Click);
      // 
      // btnCopy
      // 
      resources.ApplyResources(this.btnCopy, "btnCopy");
      this.btnCopy.Image = BriveVik.Common.Controls.Properties.Resources.CopyHS;
      this.btnCopy.Name = "btnCopy";
      this.toolTip1.SetToolTip(this.btnCopy, resources.GetString("btnCopy.ToolTip"));
      this.btnCopy.UseVisualStyleBackColor = true;
      this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
      // 
      // checkBoxEmbedPicture
      // 
      resources.ApplyResources(this.checkBoxEmbedPicture, "checkBoxEmbedPicture");
      this.checkBoxEmbedPicture.Name = "checkBoxEmbedPicture";
      this.toolTip1.SetToolTip(this.checkBoxEmbedPicture, resources.GetString("checkBoxEmbedPicture.ToolTip"));
      this.checkBoxEmbedPicture.UseVisualStyleBackColor = true;
      // 
      // btnBrowse
      // 
      resources.ApplyResources(this.btnBrowse, "btnBrowse");
      this.btnBrowse.Name = "btnBrowse";
      this.btnBrowse.UseVisualStyleBackColor = true;
      this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
      // 
      // textBoxFilename
      // 
      resources.ApplyResources(this.textBoxFilename, "textBoxFilename");
      this.textBoxFilename.Name = "textBoxFilename";
      this.textBoxFilename.ReadOnly = true;
      // 
      // pictureBoxPreview
      // 
      resources.ApplyResources(this.pictureBoxPreview, "pictureBoxPreview");
      this.pictureBoxPreview.BackColor = System.Drawing.SystemColors.ControlDark;
      this.pictureBoxPreview.ContextMenuStrip = this.contextMenuStripPreview;
      this.pictureBoxPreview.Name = "pictureBoxPreview";
      this.pictureBoxPreview.TabStop = false;
      this.pictureBoxPreview.Click += new System.EventHandler(this.pictureBoxPreview_Click);
      // 
      // contextMenuStripPreview
      // 
      this.contextMenuStripPreview.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemSaveCurrent});
      this.contextMenuStripPreview.Name = "contextMenuStripPreview";
      resources.ApplyResources(this.contextMenuStripPreview, "contextMenuStripPreview");
      // 
      // toolStripMenuItemSaveCurrent
      // 
      this.toolStripMenuItemSaveCurrent.Name = "toolStripMenuItemSaveCurrent";
      resources.ApplyResources(this.toolStripMenuItemSaveCurrent, "toolStripMenuItemSaveCurrent");
      this.toolStripMenuItemSaveCurrent.Click += new System.EventHandler(this.toolStripMenuItemSaveCurrent_Click);
      // 
      // openFileDialog1
      // 
      this.openFileDialog1.FileName = "openFileDialog1";
      resources.ApplyResources(this.openFileDialog1, "openFileDialog1");
      this.openFileDialog1.RestoreDirectory = true;
      // 
      // groupBox2
      // 
      resources.ApplyResources(this.groupBox2, "groupBox2");
      this.groupBox2.Controls.Add(this.panel1);
      this.groupBox2.Controls.Add(this.radioButtonDoNothing);
      this.groupBox2.Controls.Add(this.radioButtonReplaceOne);
      this.groupBox2.Controls.Add(this.radioButtonColorize);
      this.groupBox2.Controls.Add(this.btnChangeReplacementColor);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.TabStop = false;
      // 
      // panel1
      // 
      this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
      // 
      // radioButtonDoNothing
      // 
      resources.ApplyResources(this.radioButtonDoNothing, "radioButtonDoNothing");
      this.radioButtonDoNothing.Name = "radioButtonDoNothing";
      this.radioButtonDoNothing.TabStop = true;
      this.toolTip1.SetToolTip(this.radioButtonDoNothing, resources.GetString("radioButtonDoNothing.ToolTip"));
      this.radioButtonDoNothing.UseVisualStyleBackColor = true;
      // 
      // radioButtonReplaceOne
      // 
      resources.ApplyResources(this.radioButtonReplaceOne, "radioButtonReplaceOne");
      this.radioButtonReplaceOne.BackColor = System.Drawing.Color.Transparent;
      this.radioButtonReplaceOne.Name = "radioButtonReplaceOne";
      this.radioButtonReplaceOne.TabStop = true;
      this.toolTip1.SetToolTip(this.radioButtonReplaceOne, resources.GetString("radioButtonReplaceOne.ToolTip"));
      this.radioButtonReplaceOne.UseVisualStyleBackColor = false;
      // 
      // radioButtonColorize
      // 
      resources.ApplyResources(this.radioButtonColorize, "radioButtonColorize");
      this.radioButtonColorize.Checked = true;
      this.radioButtonColorize.Name = "radioButtonColorize";
      this.radioButtonColorize.TabStop = true;
      this.toolTip1.SetToolTip(this.radioButtonColorize, resources.GetString("radioButtonColorize.ToolTip"));
      this.radioButtonColorize.UseVisualStyleBackColor = true;
      // 
      // btnChangeReplacementColor
      // 
      resources.ApplyResources(this.btnChangeReplacementColor, "btnChangeReplacementColor");
      this.btnChangeReplacementColor.Name = "btnChangeReplacementColor";
      this.toolTip1.SetToolTip(this.btnChangeReplacementColor, resources.GetString("btnChangeReplacementColor.ToolTip"));
      this.btnChangeReplacementColor.UseVisualStyleBackColor = true;
      this.btnChangeReplacementColor.Click += new System.EventHandler(this.btnChangeReplacementColor_Click);
      // 
      // btnOk
      // 
      resources.ApplyResources(this.btnOk, "btnOk");
      this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOk.Name = "btnOk";
      this.btnOk.UseVisualStyleBackColor = true;
      // 
      // btnCancel
      // 
      resources.ApplyResources(this.btnCancel, "btnCancel");
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      // 
      // colorDialog1
      // 
      this.colorDialog1.FullOpen = true;
      // 
      // errorProvider1
      // 
      this.errorProvider1.ContainerControl = this;
      // 
      // TransparentImageDlg
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOk);
      this.Controls.Add(this.groupBox2);
      this.Controls.Add(this.groupBox1);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "TransparentImageDlg";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.Activated += new System.EventHandler(this.TransparentImageDlg_Activated);
      this.Load += new System.EventHandler(this.TransparentImageDlg_Load);
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TransparentImageDlg_KeyDown);
      this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.TransparentImageDlg_PreviewKeyDown);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPreview)).EndInit();
      this.contextMenuStripPreview.ResumeLayout(false);
      this.groupBox2.ResumeLayout(false);
      this.groupBox2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
      this.ResumeLayout(false);

		}

		#endregion
    System.Windows.Forms.DialogResult ITransparentImageDlg.ShowDialog(System.Windows.Forms.IWin32Window owner)
    {
      return base.ShowDialog(owner);
    }
	}
}
