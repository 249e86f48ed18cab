namespace BriveVik.Easymap.Controls.Kopplung
{
    partial class KopplungChooser
    {
        private System.ComponentModel.IContainer components;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KopplungChooser));
            this.comboBox1 = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.toolStrip1 = new BriveVik.Common.Controls.Toolstrips.DialogControlsToolStrip();
            this.btnAddKopplung = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.btnFilter = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.btnShowInfos = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.localizedTextHinweisFilter = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBox1
            // 
            resources.ApplyResources(this.comboBox1, "comboBox1");
            this.comboBox1.AutosizeDropDownWidth = false;
            this.comboBox1.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
            this.comboBox1.DropDownControl = null;
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.ShowItemTooltips = true;
            this.comboBox1.TooltipSettings = BriveVik.Common.Controls.Boxes.TooltipSettings.All;
            this.comboBox1.SelectedItemChanged += new System.EventHandler(this.ControlValueChanged);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.comboBox1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.toolStrip1, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // toolStrip1
            // 
            this.toolStrip1.CanOverflow = false;
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnAddKopplung,
            this.btnFilter,
            this.btnShowInfos});
            this.toolStrip1.Name = "toolStrip1";
            // 
            // btnAddKopplung
            // 
            this.btnAddKopplung.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnAddKopplung, "btnAddKopplung");
            this.btnAddKopplung.Name = "btnAddKopplung";
            this.btnAddKopplung.Padding = new System.Windows.Forms.Padding(1);
            this.btnAddKopplung.XamlImageDefinition = BriveVik.Common.Resources.Hinzufuegen_16x;
            this.btnAddKopplung.Click += new System.EventHandler(this.BtnAddKopplung_Click);
            // 
            // btnFilter
            // 
            this.btnFilter.CheckOnClick = true;
            this.btnFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnFilter, "btnFilter");
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Padding = new System.Windows.Forms.Padding(1);
            this.btnFilter.XamlImageDefinition = BriveVik.Common.Resources.Filter;
            this.btnFilter.CheckedChanged += new System.EventHandler(this.BtnFilter_CheckedChanged);
            // 
            // btnShowInfos
            // 
            this.btnShowInfos.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnShowInfos, "btnShowInfos");
            this.btnShowInfos.Name = "btnShowInfos";
            this.btnShowInfos.Padding = new System.Windows.Forms.Padding(1);
            this.btnShowInfos.XamlImageDefinition = BriveVik.Common.Resources.Info;
            this.btnShowInfos.Click += new System.EventHandler(this.BtnShowInfos_Click);
            // 
            // localizedTextHinweisFilter
            // 
            resources.ApplyResources(this.localizedTextHinweisFilter, "localizedTextHinweisFilter");
            // 
            // KopplungChooser
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "KopplungChooser";
            resources.ApplyResources(this, "$this");
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
        }

        private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree comboBox1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private BriveVik.Common.Controls.Toolstrips.DialogControlsToolStrip toolStrip1;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnAddKopplung;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnFilter;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnShowInfos;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextHinweisFilter;
    }
}
