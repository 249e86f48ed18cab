namespace BriveVik.Easymap.Controls.Dialogs.Hierarchical
{
    partial class HierachicalSelectionControl
    {
        private System.ComponentModel.IContainer components;

        protected global::BriveVik.Common.Controls.TreeViews.TriStateTreeView treeView1;
        protected global::BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButton1;
        protected global::BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButton2;
        protected global::BriveVik.Common.Controls.Boxes.ImageComboBox cbEbenen;
        protected System.Windows.Forms.Label label2;
        protected global::BriveVik.Common.Controls.Boxes.ImageComboBox cbKarten;
        protected System.Windows.Forms.Label label1;
        private global::BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButton3;
        private global::BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButtonHierarchieWaehlen;
        protected global::BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip toolStrip1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panelEbene;
        private System.Windows.Forms.Panel panelKarte;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HierachicalSelectionControl));
            this.treeView1 = new global::BriveVik.Common.Controls.TreeViews.TriStateTreeView();
            this.toolStrip1 = new global::BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip();
            this.toolStripButton2 = new global::BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.toolStripButton1 = new global::BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.toolStripButton3 = new global::BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.toolStripButtonHierarchieWaehlen = new global::BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.label2 = new System.Windows.Forms.Label();
            this.cbKarten = new global::BriveVik.Common.Controls.Boxes.ImageComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbEbenen = new global::BriveVik.Common.Controls.Boxes.ImageComboBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panelEbene = new System.Windows.Forms.Panel();
            this.panelKarte = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.treeView1)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panelEbene.SuspendLayout();
            this.panelKarte.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.AllowSelectionAccelerators = true;
            this.treeView1.CollapseAtNodeDoubleClick = false;
            resources.ApplyResources(this.treeView1, "treeView1");
            this.treeView1.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.treeView1.Name = "treeView1";
            this.treeView1.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.TreeView1_AfterCollapse);
            this.treeView1.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.TreeView1_AfterExpand);
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton2,
            this.toolStripButton1,
            this.toolStripButton3,
            this.toolStripButtonHierarchieWaehlen});
            this.toolStrip1.Name = "toolStrip1";
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButton2, "toolStripButton2");
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Padding = new System.Windows.Forms.Padding(1);
            this.toolStripButton2.XamlImageDefinition = global::BriveVik.Common.Resources.Expand;
            this.toolStripButton2.Click += new System.EventHandler(this.toolStripButton2_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButton1, "toolStripButton1");
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Padding = new System.Windows.Forms.Padding(1);
            this.toolStripButton1.XamlImageDefinition = global::BriveVik.Common.Resources.Collapse;
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButton3, "toolStripButton3");
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Padding = new System.Windows.Forms.Padding(1);
            this.toolStripButton3.XamlImageDefinition = global::BriveVik.Common.Resources.ListeErfassen;
            this.toolStripButton3.Click += new System.EventHandler(this.toolStripButton3_Click);
            // 
            // toolStripButtonHierarchieWaehlen
            // 
            this.toolStripButtonHierarchieWaehlen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonHierarchieWaehlen, "toolStripButtonHierarchieWaehlen");
            this.toolStripButtonHierarchieWaehlen.Name = "toolStripButtonHierarchieWaehlen";
            this.toolStripButtonHierarchieWaehlen.Padding = new System.Windows.Forms.Padding(1);
            this.toolStripButtonHierarchieWaehlen.XamlImageDefinition = global::BriveVik.Common.Resources.Organigramm;
            this.toolStripButtonHierarchieWaehlen.Click += new System.EventHandler(this.toolStripButtonHierarchieWaehlen_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cbKarten
            // 
            resources.ApplyResources(this.cbKarten, "cbKarten");
            this.cbKarten.DisplayMember = "Caption";
            this.cbKarten.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbKarten.FormattingEnabled = true;
            this.cbKarten.Name = "cbKarten";
            this.cbKarten.ShowImageTextSeparator = true;
            this.cbKarten.SelectedIndexChanged += new System.EventHandler(this.cbKarten_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cbEbenen
            // 
            resources.ApplyResources(this.cbEbenen, "cbEbenen");
            this.cbEbenen.DisplayMember = "Caption";
            this.cbEbenen.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbEbenen.FormattingEnabled = true;
            this.cbEbenen.Name = "cbEbenen";
            this.cbEbenen.ShowImageTextSeparator = true;
            this.cbEbenen.SelectedIndexChanged += new System.EventHandler(this.cbEbenen_SelectedIndexChanged);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panelEbene, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.panelKarte, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panelEbene
            // 
            this.panelEbene.Controls.Add(this.cbEbenen);
            this.panelEbene.Controls.Add(this.label2);
            resources.ApplyResources(this.panelEbene, "panelEbene");
            this.panelEbene.Name = "panelEbene";
            // 
            // panelKarte
            // 
            this.panelKarte.Controls.Add(this.cbKarten);
            this.panelKarte.Controls.Add(this.label1);
            resources.ApplyResources(this.panelKarte, "panelKarte");
            this.panelKarte.Name = "panelKarte";
            // 
            // HierachicalSelectionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "HierachicalSelectionControl";
            ((System.ComponentModel.ISupportInitialize)(this.treeView1)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panelEbene.ResumeLayout(false);
            this.panelEbene.PerformLayout();
            this.panelKarte.ResumeLayout(false);
            this.panelKarte.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
