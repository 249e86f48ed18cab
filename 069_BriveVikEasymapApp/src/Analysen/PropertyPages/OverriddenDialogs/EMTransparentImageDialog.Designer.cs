namespace BriveVik.Easymap.App.Analysen.PropertyPages.OverriddenDialogs
{
  partial class EMTransparentImageDialog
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

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EMTransparentImageDialog));
      this.groupBox1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPreview)).BeginInit();
      this.groupBox2.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupBox1
      // 
      resources.ApplyResources(this.groupBox1, "groupBox1");
      // 
      // textBoxFilename
      // 
      resources.ApplyResources(this.textBoxFilename, "textBoxFilename");
      // 
      // pictureBoxPreview
      // 
      resources.ApplyResources(this.pictureBoxPreview, "pictureBoxPreview");
      // 
      // btnBrowse
      // 
      resources.ApplyResources(this.btnBrowse, "btnBrowse");
      // 
      // groupBox2
      // 
      resources.ApplyResources(this.groupBox2, "groupBox2");
      // 
      // radioButtonDoNothing
      // 
      resources.ApplyResources(this.radioButtonDoNothing, "radioButtonDoNothing");
      // 
      // radioButtonReplaceOne
      // 
      this.radioButtonReplaceOne.Checked = true;
      resources.ApplyResources(this.radioButtonReplaceOne, "radioButtonReplaceOne");
      this.radioButtonReplaceOne.TabStop = true;
      // 
      // radioButtonColorize
      // 
      this.radioButtonColorize.Checked = false;
      resources.ApplyResources(this.radioButtonColorize, "radioButtonColorize");
      this.radioButtonColorize.TabStop = false;
      // 
      // btnChangeReplacementColor
      // 
      resources.ApplyResources(this.btnChangeReplacementColor, "btnChangeReplacementColor");
      // 
      // panel1
      // 
      resources.ApplyResources(this.panel1, "panel1");
      // 
      // checkBoxEmbedPicture
      // 
      resources.ApplyResources(this.checkBoxEmbedPicture, "checkBoxEmbedPicture");
      // 
      // btnOk
      // 
      resources.ApplyResources(this.btnOk, "btnOk");
      // 
      // btnCancel
      // 
      resources.ApplyResources(this.btnCancel, "btnCancel");
      // 
      // btnCopy
      // 
      resources.ApplyResources(this.btnCopy, "btnCopy");
      // 
      // btnPaste
      // 
      resources.ApplyResources(this.btnPaste, "btnPaste");
      // 
      // btnSaveMetafile
      // 
      resources.ApplyResources(this.btnSaveMetafile, "btnSaveMetafile");
      // 
      // EMTransparentImageDialog
      // 
      resources.ApplyResources(this, "$this");
      this.Color = System.Drawing.Color.FromArgb(35, 40, 43);
      this.ColorizeMode = BriveVik.Common.Graphics.TransparentImage.ColorizeMode.ReplaceOne;
      this.Name = "EMTransparentImageDialog";
      this.ImageSourceChanged += new System.EventHandler(this.EMTransparentImageDialog_ImageSourceChanged);
      this.AcceptButton = this.btnOk;
      this.CancelButton = this.btnCancel;
      this.HelpButton = true;
      this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.EMTransparentImageDialog_HelpButtonClicked);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPreview)).EndInit();
      this.groupBox2.ResumeLayout(false);
      this.groupBox2.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion
  }
}
