namespace BriveVik.Easymap.App.Analysen.PropertyPages
{
    partial class PageChooseLayerOnly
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageChooseLayerOnly));
            this.typeDescriptionComboBoxTreeEbene = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // typeDescriptionComboBoxTreeEbene
            // 
            resources.ApplyResources(this.typeDescriptionComboBoxTreeEbene, "typeDescriptionComboBoxTreeEbene");
            this.typeDescriptionComboBoxTreeEbene.AutosizeDropDownWidth = false;
            this.typeDescriptionComboBoxTreeEbene.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
            this.typeDescriptionComboBoxTreeEbene.DropDownControl = null;
            this.typeDescriptionComboBoxTreeEbene.Name = "typeDescriptionComboBoxTreeEbene";
            this.typeDescriptionComboBoxTreeEbene.SelectedItemChanged += new System.EventHandler(this.TypeDescriptionComboBoxTreeEbene_SelectedItemChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // PageChooseLayerOnly
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label1);
            this.Controls.Add(this.typeDescriptionComboBoxTreeEbene);
            this.Name = "PageChooseLayerOnly";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree typeDescriptionComboBoxTreeEbene;
        private System.Windows.Forms.Label label1;
    }
}
