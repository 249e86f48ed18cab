namespace BriveVik.Easymap.Aggregation.UI.Optimierungswizard
{
    partial class PageAskMoreProperties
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageAskMoreProperties));
            this.propertyGridOptionen = new BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid(this.components);
            this.SuspendLayout();
            // 
            // propertyGridOptionen
            // 
            resources.ApplyResources(this.propertyGridOptionen, "propertyGridOptionen");
            this.propertyGridOptionen.CommandsForeColor = System.Drawing.SystemColors.Control;
            this.propertyGridOptionen.Name = "propertyGridOptionen";
            this.propertyGridOptionen.ToolbarVisible = false;
            this.propertyGridOptionen.UseCompatibleTextRendering = true;
            // 
            // PageAskMoreProperties
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.propertyGridOptionen);
            this.Name = "PageAskMoreProperties";
            this.LtHelpProviderEntry = "OptPageAskMoreProperties";
            this.ResumeLayout(false);
        }

        private BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid propertyGridOptionen;
    }
}
