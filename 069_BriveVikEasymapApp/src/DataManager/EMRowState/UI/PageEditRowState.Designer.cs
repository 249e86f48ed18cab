namespace BriveVik.Easymap.App.DataManager.EMRowState.UI
{
  partial class PageEditRowState
  {
    private System.ComponentModel.IContainer components;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageEditRowState));
      this.grid = new BriveVik.Easymap.Controls.Controls.KopplungList();
      this.btnZuordnungsstatistik = new System.Windows.Forms.Button();
      ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
      this.SuspendLayout();
      // 
      // grid
      // 
      resources.ApplyResources(this.grid, "grid");
      this.grid.CanShowZuordnungsstatistik = false;
      this.grid.Name = "grid";
      // 
      // btnZuordnungsstatistik
      // 
      resources.ApplyResources(this.btnZuordnungsstatistik, "btnZuordnungsstatistik");
      this.btnZuordnungsstatistik.Name = "btnZuordnungsstatistik";
      this.btnZuordnungsstatistik.UseVisualStyleBackColor = true;
      this.btnZuordnungsstatistik.Click += new System.EventHandler(this.btnZuordnungsstatistik_Click);
      // 
      // PageEditRowState
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.btnZuordnungsstatistik);
      this.Controls.Add(this.grid);
      this.Name = "PageEditRowState";
      this.PageActivating += new System.EventHandler(this.PageEditRowState_PageActivating);
      this.PageDeactivating += new System.EventHandler(this.PageEditRowState_PageDeactivating);
      this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.PageEditRowState_FinishPressed);
      ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion

    private BriveVik.Easymap.Controls.Controls.KopplungList grid;
    private System.Windows.Forms.Button btnZuordnungsstatistik;
  }
}
