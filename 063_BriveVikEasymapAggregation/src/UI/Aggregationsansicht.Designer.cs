namespace BriveVik.Easymap.Aggregation.UI {
  partial class Aggregationsansicht {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    
    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Aggregationsansicht));
            this.toolStrip1 = new BriveVik.Easymap.Controls.Toolstrips.EMToolbar();
            this.btnShowAstTab = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.btnShowTreeTab = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.treeView1 = new BriveVik.Maps.Aggregation.UI.AggregationStructuresExplorer(this.components);
            this.organigrammAnsicht1 = new BriveVik.Easymap.Aggregation.UI.OrganigramView.Organigramansicht();
            this.imageListTabPages = new System.Windows.Forms.ImageList(this.components);
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.toolStrip2 = new BriveVik.Easymap.Controls.Toolstrips.EMToolbar();
            this.btnPanelUp = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.btnPanelDown = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnShowAstTab,
            this.btnShowTreeTab});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // btnShowAstTab
            // 
            this.btnShowAstTab.Checked = true;
            this.btnShowAstTab.CheckState = System.Windows.Forms.CheckState.Checked;
            this.btnShowAstTab.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnShowAstTab, "btnShowAstTab");
            this.btnShowAstTab.Name = "btnShowAstTab";
            this.btnShowAstTab.Padding = new System.Windows.Forms.Padding(1);
            this.btnShowAstTab.XamlImageDefinition = BriveVik.Common.Resources.Strukturansicht;
            this.btnShowAstTab.Click += new System.EventHandler(this.btnShowAstTab_Click);
            // 
            // btnShowTreeTab
            // 
            this.btnShowTreeTab.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnShowTreeTab, "btnShowTreeTab");
            this.btnShowTreeTab.Name = "btnShowTreeTab";
            this.btnShowTreeTab.Padding = new System.Windows.Forms.Padding(1);
            this.btnShowTreeTab.XamlImageDefinition = BriveVik.Common.Resources.Organigramm;
            this.btnShowTreeTab.Click += new System.EventHandler(this.btnShowTreeTab_Click);
            // 
            // treeView1
            // 
            this.treeView1.AllowDrop = true;
            this.treeView1.Caption = "";
            this.treeView1.Deleted = false;
            resources.ApplyResources(this.treeView1, "treeView1");
            this.treeView1.LabelEdit = true;
            this.treeView1.Name = "treeView1";
            this.treeView1.ShowNodeToolTips = true;
            // 
            // organigrammAnsicht1
            // 
            resources.ApplyResources(this.organigrammAnsicht1, "organigrammAnsicht1");
            this.organigrammAnsicht1.Deleted = false;
            this.organigrammAnsicht1.Name = "organigrammAnsicht1";
            this.organigrammAnsicht1.TopStructure = null;
            // 
            // imageListTabPages
            // 
            this.imageListTabPages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTabPages.ImageStream")));
            this.imageListTabPages.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListTabPages.Images.SetKeyName(0, "ViewThumbnailsHS.png");
            this.imageListTabPages.Images.SetKeyName(1, "OrgChartHS.png");
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "districtebene_16x16.png");
            this.imageList1.Images.SetKeyName(1, "Standortebene_16x16.png");
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeView1);
            this.splitContainer1.Panel1.Controls.Add(this.toolStrip1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.organigrammAnsicht1);
            this.splitContainer1.Panel2.Controls.Add(this.toolStrip2);
            this.splitContainer1.Resize += new System.EventHandler(this.splitContainer1_Resize);
            // 
            // toolStrip2
            // 
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnPanelUp,
            this.btnPanelDown,
            this.toolStripLabel1,
            this.toolStripSeparator1});
            resources.ApplyResources(this.toolStrip2, "toolStrip2");
            this.toolStrip2.Name = "toolStrip2";
            // 
            // btnPanelUp
            // 
            this.btnPanelUp.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnPanelUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnPanelUp, "btnPanelUp");
            this.btnPanelUp.Name = "btnPanelUp";
            this.btnPanelUp.Padding = new System.Windows.Forms.Padding(1);
            this.btnPanelUp.XamlImageDefinition = BriveVik.Common.Resources.Chevron_Up_16x;
            this.btnPanelUp.Click += new System.EventHandler(this.btnPanelUp_Click);
            // 
            // btnPanelDown
            // 
            this.btnPanelDown.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnPanelDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnPanelDown, "btnPanelDown");
            this.btnPanelDown.Name = "btnPanelDown";
            this.btnPanelDown.Padding = new System.Windows.Forms.Padding(1);
            this.btnPanelDown.XamlImageDefinition = BriveVik.Common.Resources.Chevron_Down_16x;
            this.btnPanelDown.Click += new System.EventHandler(this.btnPanelDown_Click);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Padding = new System.Windows.Forms.Padding(1);
            resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Padding = new System.Windows.Forms.Padding(1);
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // Aggregationsansicht
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.splitContainer1);
            this.Name = "Aggregationsansicht";
            this.Load += new System.EventHandler(this.Aggregationsansicht_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.ResumeLayout(false);

    }
    #endregion
    private BriveVik.Easymap.Controls.Toolstrips.EMToolbar toolStrip1;
    private System.Windows.Forms.ImageList imageList1;
    private BriveVik.Maps.Aggregation.UI.AggregationStructuresExplorer treeView1;
    private OrganigramView.Organigramansicht organigrammAnsicht1;
    private System.Windows.Forms.ImageList imageListTabPages;
    private Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnShowAstTab;
    private Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnShowTreeTab;
    private System.Windows.Forms.SplitContainer splitContainer1;
    private BriveVik.Easymap.Controls.Toolstrips.EMToolbar toolStrip2;
    private Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnPanelUp;
    private Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnPanelDown;
    private System.Windows.Forms.ToolStripLabel toolStripLabel1;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
  }
}
