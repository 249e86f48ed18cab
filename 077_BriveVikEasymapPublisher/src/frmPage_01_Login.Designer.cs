namespace BriveVik.Easymap.Publisher
{
  partial class frmPage_01_Login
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
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPage_01_Login));
      this.errorProvider = new BriveVik.Common.Controls.HighDPI.ErrorProvider(this.components);
      this.groupPortal = new System.Windows.Forms.Panel();
      this.lblRegisterHint = new System.Windows.Forms.Label();
      this.cmdLogin = new BriveVik.Common.Controls.CommandLink();
      this.cmdRegister = new BriveVik.Common.Controls.CommandLink();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
      this.groupPortal.SuspendLayout();
      this.SuspendLayout();
      // 
      // errorProvider
      // 
      this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
      this.errorProvider.ContainerControl = this;
      resources.ApplyResources(this.errorProvider, "errorProvider");
      this.errorProvider.XamlImageDefinition = resources.GetString("errorProvider.XamlImageDefinition");
      // 
      // groupPortal
      // 
      resources.ApplyResources(this.groupPortal, "groupPortal");
      this.groupPortal.Controls.Add(this.lblRegisterHint);
      this.errorProvider.SetError(this.groupPortal, resources.GetString("groupPortal.Error"));
      this.errorProvider.SetIconAlignment(this.groupPortal, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("groupPortal.IconAlignment"))));
      this.errorProvider.SetIconPadding(this.groupPortal, ((int)(resources.GetObject("groupPortal.IconPadding"))));
      this.groupPortal.Name = "groupPortal";
      // 
      // lblRegisterHint
      // 
      resources.ApplyResources(this.lblRegisterHint, "lblRegisterHint");
      this.errorProvider.SetError(this.lblRegisterHint, resources.GetString("lblRegisterHint.Error"));
      this.errorProvider.SetIconAlignment(this.lblRegisterHint, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("lblRegisterHint.IconAlignment"))));
      this.errorProvider.SetIconPadding(this.lblRegisterHint, ((int)(resources.GetObject("lblRegisterHint.IconPadding"))));
      this.lblRegisterHint.Name = "lblRegisterHint";
      this.lblRegisterHint.TabStop = true;
      // 
      // cmdLogin
      // 
      resources.ApplyResources(this.cmdLogin, "cmdLogin");
      this.errorProvider.SetError(this.cmdLogin, resources.GetString("cmdLogin.Error"));
      this.errorProvider.SetIconAlignment(this.cmdLogin, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cmdLogin.IconAlignment"))));
      this.errorProvider.SetIconPadding(this.cmdLogin, ((int)(resources.GetObject("cmdLogin.IconPadding"))));
      this.cmdLogin.Name = "cmdLogin";
      this.cmdLogin.Click += new System.EventHandler(this.cmdLogin_Click);
      // 
      // cmdRegister
      // 
      resources.ApplyResources(this.cmdRegister, "cmdRegister");
      this.errorProvider.SetError(this.cmdRegister, resources.GetString("cmdRegister.Error"));
      this.errorProvider.SetIconAlignment(this.cmdRegister, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cmdRegister.IconAlignment"))));
      this.errorProvider.SetIconPadding(this.cmdRegister, ((int)(resources.GetObject("cmdRegister.IconPadding"))));
      this.cmdRegister.Name = "cmdRegister";
      this.cmdRegister.Click += new System.EventHandler(this.cmdRegister_Click);
      // 
      // frmPage_01_Login
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CanFinish = false;
      this.Controls.Add(this.cmdRegister);
      this.Controls.Add(this.cmdLogin);
      this.Controls.Add(this.groupPortal);
      this.errorProvider.SetError(this, resources.GetString("$this.Error"));
      this.errorProvider.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
      this.errorProvider.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
      this.Name = "frmPage_01_Login";
      this.ShowBack = false;
      this.PageActivating += new System.EventHandler(this.frmPage_01_Login_PageActivating);
      this.PageDeactivating += new System.EventHandler(this.frmPage_01_Login_PageDeactivating);
      this.NextPressed += new System.ComponentModel.CancelEventHandler(this.frmPage_01_Login_NextPressed);
      this.CancelPressed += new System.ComponentModel.CancelEventHandler(this.frmPage_01_Login_CancelPressed);
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
      this.groupPortal.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private BriveVik.Common.Controls.HighDPI.ErrorProvider errorProvider;
    private System.Windows.Forms.Panel groupPortal;
    private System.Windows.Forms.Label lblRegisterHint;
    private BriveVik.Common.Controls.CommandLink cmdLogin;
    private BriveVik.Common.Controls.CommandLink cmdRegister;
  }
}
