namespace BriveVik.Easymap.App.Dialogs.TableSettings
{
    partial class AnalyseErgebnisse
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnalyseErgebnisse));
            this.groupBox1 = new System.Windows.Forms.Panel();
            this.btnOpen = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuOpenView = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDelete = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuProperties = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
            this.toolOrganize = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripDropDownButton();
            this.liste = new SelectTypedILTComponentControl();
            this.toolStrip1 = new BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip();
            this.toolShowTable = new System.Windows.Forms.ToolStripButton();
            this.groupBox1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnOpen);
            this.groupBox1.Controls.Add(this.btnClose);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            // 
            // btnOpen
            // 
            resources.ApplyResources(this.btnOpen, "btnOpen");
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuOpenView,
            this.mnuDelete,
            this.toolStripSeparator2,
            this.mnuProperties});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.OwnerItem = this.toolOrganize;
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // mnuOpenView
            // 
            this.mnuOpenView.Name = "mnuOpenView";
            resources.ApplyResources(this.mnuOpenView, "mnuOpenView");
            this.mnuOpenView.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // mnuDelete
            // 
            this.mnuDelete.XamlImageDefinition = global::BriveVik.Common.Resources.Delete;
            this.mnuDelete.Name = "mnuDelete";
            resources.ApplyResources(this.mnuDelete, "mnuDelete");
            this.mnuDelete.Click += new System.EventHandler(this.mnuDelete_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // mnuProperties
            // 
            this.mnuProperties.XamlImageDefinition = global::BriveVik.Common.Resources.Properties;
            this.mnuProperties.Name = "mnuProperties";
            resources.ApplyResources(this.mnuProperties, "mnuProperties");
            this.mnuProperties.Click += new System.EventHandler(this.mnuProperties_Click);
            // 
            // toolOrganize
            // 
            this.toolOrganize.DropDown = this.contextMenuStrip1;
            this.toolOrganize.XamlImageDefinition = global::BriveVik.Common.Resources.DatenVerwalten;
            resources.ApplyResources(this.toolOrganize, "toolOrganize");
            this.toolOrganize.Name = "toolOrganize";
            this.toolOrganize.Padding = new System.Windows.Forms.Padding(1);
            // 
            // liste
            // 
            this.liste.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.liste, "liste");
            this.liste.MultiSelect = true;
            this.liste.Name = "liste";
            this.liste.ObjectNavigator = null;
            this.liste.ReturnCompoundLayerForHiddenContent = true;
            this.liste.SelectedObject = null;
            this.liste.SelectedObjects = new BriveVik.Common.ComponentModel.ILTComponent[0];
            this.liste.SelectObjectHandler = null;
            this.liste.TileSize = new System.Drawing.Size(270, 37);
            this.liste.Types = null;
            this.liste.UseCompatibleStateImageBehavior = false;
            this.liste.SelectedIndexChanged += new System.EventHandler(this.liste_SelectedIndexChanged);
            this.liste.DoubleClick += new System.EventHandler(this.liste_DoubleClick);
            this.liste.KeyDown += new System.Windows.Forms.KeyEventHandler(this.liste_KeyDown);
            // 
            // toolStrip1
            // 
            this.toolStrip1.CanOverflow = false;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolOrganize,
            this.toolShowTable});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            // 
            // toolShowTable
            // 
            this.toolShowTable.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolShowTable, "toolShowTable");
            this.toolShowTable.Name = "toolShowTable";
            this.toolShowTable.Padding = new System.Windows.Forms.Padding(1);
            this.toolShowTable.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // AnalyseErgebnisse
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.liste);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.groupBox1);
            this.MinimumSize = new System.Drawing.Size(344, 269);
            this.Name = "AnalyseErgebnisse";
            this.ShowBack = false;
            this.ShowFinish = false;
            this.ShowNext = false;
            this.Load += new System.EventHandler(this.AnalyseErgebnisse_Load);
            this.groupBox1.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private SelectTypedILTComponentControl liste;
        private System.Windows.Forms.Panel groupBox1;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem mnuOpenView;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem mnuDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem mnuProperties;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripDropDownButton toolOrganize;
        private BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolShowTable;
    }
}
