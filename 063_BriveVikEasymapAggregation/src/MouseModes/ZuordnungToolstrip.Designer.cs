namespace BriveVik.Easymap.Aggregation.MouseModes
{
    partial class ZuordnungToolstrip
    {
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZuordnungToolstrip));
            this.btnZuordnungsmodus = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.cbZuordnungsebene = new BriveVik.Common.Controls.UIElements.TypeDescriptionToolStripComboBox();
            this.localizedTextDocStatus = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.SuspendLayout();
            // 
            // btnZuordnungsmodus
            // 
            this.btnZuordnungsmodus.CheckOnClick = true;
            this.btnZuordnungsmodus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnZuordnungsmodus, "btnZuordnungsmodus");
            this.btnZuordnungsmodus.Name = "btnZuordnungsmodus";
            this.btnZuordnungsmodus.Padding = new System.Windows.Forms.Padding(1);
            this.btnZuordnungsmodus.XamlImageDefinition = global::BriveVik.Easymap.Aggregation.Properties.Resources.Zuordnungsmodus;
            this.btnZuordnungsmodus.Click += new System.EventHandler(this.btnZuordnungsmodus_Click);
            // 
            // cbZuordnungsebene
            // 
            this.cbZuordnungsebene.DropDownWidth = 180;
            resources.ApplyResources(this.cbZuordnungsebene, "cbZuordnungsebene");
            this.cbZuordnungsebene.Name = "cbZuordnungsebene";
            this.cbZuordnungsebene.Padding = new System.Windows.Forms.Padding(1);
            this.cbZuordnungsebene.PreferredWidth = 180;
            this.cbZuordnungsebene.SelectedIndexChanged += new System.EventHandler(this.cbZuordnungsebene_SelectedIndexChanged);
            // 
            // localizedTextDocStatus
            // 
            resources.ApplyResources(this.localizedTextDocStatus, "localizedTextDocStatus");
            // 
            // ZuordnungToolstrip
            // 
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnZuordnungsmodus,
            this.cbZuordnungsebene});
            this.Name = "toolStrip1";
            this.ResumeLayout(false);
        }

        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnZuordnungsmodus;
        private BriveVik.Common.Controls.UIElements.TypeDescriptionToolStripComboBox cbZuordnungsebene;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextDocStatus;
    }
}
