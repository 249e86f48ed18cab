namespace BriveVik.Easymap.App.Analysen.PropertyPages.SubDialogs
{
  partial class PageChooseMatchingTableFiltered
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

    #region Component Designer generated code

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageChooseMatchingTableFiltered));
      this.SuspendLayout();
      // 
      // lblSourceTableCaption
      // 
      this.lblSourceTableCaption.AccessibleDescription = null;
      this.lblSourceTableCaption.AccessibleName = null;
      resources.ApplyResources(this.lblSourceTableCaption, "lblSourceTableCaption");
      this.lblSourceTableCaption.Font = null;
      // 
      // cbMatchColumn
      // 
      this.cbMatchColumn.AccessibleDescription = null;
      this.cbMatchColumn.AccessibleName = null;
      resources.ApplyResources(this.cbMatchColumn, "cbMatchColumn");
      this.cbMatchColumn.BackgroundImage = null;
      this.cbMatchColumn.Font = null;
      // 
      // label2
      // 
      this.label2.AccessibleDescription = null;
      this.label2.AccessibleName = null;
      resources.ApplyResources(this.label2, "label2");
      this.label2.Font = null;
      // 
      // horizontalRule1
      // 
      this.horizontalRule1.AccessibleDescription = null;
      this.horizontalRule1.AccessibleName = null;
      resources.ApplyResources(this.horizontalRule1, "horizontalRule1");
      this.horizontalRule1.BackgroundImage = null;
      this.horizontalRule1.Font = null;
      // 
      // btnShowMatchDetails
      // 
      this.btnShowMatchDetails.AccessibleDescription = null;
      this.btnShowMatchDetails.AccessibleName = null;
      resources.ApplyResources(this.btnShowMatchDetails, "btnShowMatchDetails");
      this.btnShowMatchDetails.BackgroundImage = null;
      this.btnShowMatchDetails.Font = null;
      // 
      // matchStatistik1
      // 
      this.matchStatistik1.AccessibleDescription = null;
      this.matchStatistik1.AccessibleName = null;
      resources.ApplyResources(this.matchStatistik1, "matchStatistik1");
      this.matchStatistik1.BackgroundImage = null;
      this.matchStatistik1.Font = null;
      // 
      // label3
      // 
      this.label3.AccessibleDescription = null;
      this.label3.AccessibleName = null;
      resources.ApplyResources(this.label3, "label3");
      this.label3.Font = null;
      // 
      // lblTargetTableCaption
      // 
      this.lblTargetTableCaption.AccessibleDescription = null;
      this.lblTargetTableCaption.AccessibleName = null;
      resources.ApplyResources(this.lblTargetTableCaption, "lblTargetTableCaption");
      this.lblTargetTableCaption.Font = null;
      // 
      // tbMap
      // 
      this.tbMap.AccessibleDescription = null;
      this.tbMap.AccessibleName = null;
      resources.ApplyResources(this.tbMap, "tbMap");
      this.tbMap.BackgroundImage = null;
      this.tbMap.Font = null;
      // 
      // cbSourceTables
      // 
      this.cbSourceTables.AccessibleDescription = null;
      this.cbSourceTables.AccessibleName = null;
      resources.ApplyResources(this.cbSourceTables, "cbSourceTables");
      this.cbSourceTables.BackgroundImage = null;
      this.cbSourceTables.Font = null;
      // 
      // cbTargetTables
      // 
      this.cbTargetTables.AccessibleDescription = null;
      this.cbTargetTables.AccessibleName = null;
      resources.ApplyResources(this.cbTargetTables, "cbTargetTables");
      this.cbTargetTables.BackgroundImage = null;
      this.cbTargetTables.Font = null;
      // 
      // PageChooseMatchingTableFiltered
      // 
      this.AccessibleDescription = null;
      this.AccessibleName = null;
      resources.ApplyResources(this, "$this");
      this.BackgroundImage = null;
      this.CaptionImage = null;
      this.Font = null;
      this.Name = "PageChooseMatchingTableFiltered";
      this.ShowMatchDetails += new System.EventHandler(this.PageChooseMatchingTableFiltered_ShowMatchDetails);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
