 namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls
{
    partial class TmpDataDropDownButton
    {
        private System.ComponentModel.IContainer components;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem toolImportTempData;
        private System.Windows.Forms.ToolStripMenuItem toolImportClipboardData;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem toolLinkNewData;

        #region Vom Komponenten-Designer generierter Code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager components = new System.ComponentModel.ComponentResourceManager(typeof(TmpDataDropDownButton));
            this.toolImportTempData = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
            this.toolImportClipboardData = new System.Windows.Forms.ToolStripMenuItem();
            this.toolLinkNewData = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
            this.SuspendLayout();
            // 
            // toolImportTempData
            // 
            components.ApplyResources(this.toolImportTempData, "toolImportTempData");
            this.toolImportTempData.XamlImageDefinition = global::BriveVik.Common.Resources.Datenimport;
            this.toolImportTempData.Name = "toolImportTempData";
            // 
            // toolImportClipboardData
            // 
            components.ApplyResources(this.toolImportClipboardData, "toolImportClipboardData");
            this.toolImportClipboardData.Image = global::BriveVik.Easymap.Aggregation.Properties.Resources.OpenClipboardTable;
            this.toolImportClipboardData.Name = "toolImportClipboardData";
            // 
            // toolLinkNewData
            // 
            components.ApplyResources(this.toolLinkNewData, "toolLinkNewData");
            this.toolLinkNewData.XamlImageDefinition = global::BriveVik.Common.Resources.Datenverknuepfung;
            this.toolLinkNewData.Name = "toolLinkNewData";
            // 
            // TmpDataDropDownButton
            // 
            components.ApplyResources(this, "$this");
            this.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolImportTempData,
            this.toolImportClipboardData,
            this.toolLinkNewData});
            this.Name = "TmpDataDropDownButton";
            this.ButtonClick += new System.EventHandler(this.TmpDataDropDownButton_ButtonClick);
            this.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.TmpDataDropDownButton_DropDownItemClicked);
            this.DropDownOpening += new System.EventHandler(this.TmpDataDropDownButton_DropDownOpening);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
