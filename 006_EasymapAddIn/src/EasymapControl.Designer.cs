namespace Easymap.AddIn
{
  partial class EasymapControl
  {
    private System.ComponentModel.IContainer components = null;

    #region Component Designer generated code

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EasymapControl));
      this.toolStrip1 = new BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip();
      this.toolSaveAs = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
      this.toolStripSeparatorSave = new System.Windows.Forms.ToolStripSeparator();
      this.toolSelect = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripSplitButton();
      this.toolSelectPick = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
      this.toolSelectRadius = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
      this.toolSelectRectangle = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
      this.toolSelectPolygon = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
      this.toolPan = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
      this.toolZoom = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
      this.toolZoomIn = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
      this.toolZoomOut = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.toolZoomSelected = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
      this.toolZoomAll = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
      this.panelContent = new System.Windows.Forms.Panel();
      this.toolStrip1.SuspendLayout();
      this.SuspendLayout();
      // 
      // toolStrip1
      // 
      this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolSaveAs,
            this.toolStripSeparatorSave,
            this.toolSelect,
            this.toolPan,
            this.toolZoom,
            this.toolZoomIn,
            this.toolZoomOut,
            this.toolStripSeparator1,
            this.toolZoomSelected,
            this.toolZoomAll});
      resources.ApplyResources(this.toolStrip1, "toolStrip1");
      this.toolStrip1.Name = "toolStrip1";
      // 
      // toolSaveAs
      // 
      this.toolSaveAs.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolSaveAs, "toolSaveAs");
      this.toolSaveAs.Name = "toolSaveAs";
      this.toolSaveAs.Padding = new System.Windows.Forms.Padding(1);
      this.toolSaveAs.XamlImageDefinition = BriveVik.Common.Resources.speichern;
      this.toolSaveAs.Click += new System.EventHandler(this.toolSaveAs_Click);
      // 
      // toolStripSeparatorSave
      // 
      this.toolStripSeparatorSave.Name = "toolStripSeparatorSave";
      this.toolStripSeparatorSave.Padding = new System.Windows.Forms.Padding(1);
      resources.ApplyResources(this.toolStripSeparatorSave, "toolStripSeparatorSave");
      // 
      // toolSelect
      // 
      this.toolSelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolSelect.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolSelectPick,
            this.toolSelectRadius,
            this.toolSelectRectangle,
            this.toolSelectPolygon});
      resources.ApplyResources(this.toolSelect, "toolSelect");
      this.toolSelect.Name = "toolSelect";
      this.toolSelect.Padding = new System.Windows.Forms.Padding(1);
      this.toolSelect.XamlImageDefinition = BriveVik.Common.Resources.Cursor;
      this.toolSelect.ButtonClick += new System.EventHandler(this.toolSelectPick_Click);
      // 
      // toolSelectPick
      // 
      resources.ApplyResources(this.toolSelectPick, "toolSelectPick");
      this.toolSelectPick.Name = "toolSelectPick";
      this.toolSelectPick.XamlImageDefinition = BriveVik.Common.Resources.Cursor;
      this.toolSelectPick.Click += new System.EventHandler(this.toolSelectPick_Click);
      // 
      // toolSelectRadius
      // 
      resources.ApplyResources(this.toolSelectRadius, "toolSelectRadius");
      this.toolSelectRadius.Name = "toolSelectRadius";
      this.toolSelectRadius.XamlImageDefinition = BriveVik.Common.Resources.CircularSelection;
      this.toolSelectRadius.Click += new System.EventHandler(this.toolSelectRadius_Click);
      // 
      // toolSelectRectangle
      // 
      resources.ApplyResources(this.toolSelectRectangle, "toolSelectRectangle");
      this.toolSelectRectangle.Name = "toolSelectRectangle";
      this.toolSelectRectangle.XamlImageDefinition = BriveVik.Common.Resources.RectangularSelection;
      this.toolSelectRectangle.Click += new System.EventHandler(this.toolSelectRectangle_Click);
      // 
      // toolSelectPolygon
      // 
      resources.ApplyResources(this.toolSelectPolygon, "toolSelectPolygon");
      this.toolSelectPolygon.Name = "toolSelectPolygon";
      this.toolSelectPolygon.XamlImageDefinition = BriveVik.Common.Resources.PolygonalSelection;
      this.toolSelectPolygon.Click += new System.EventHandler(this.toolSelectPolygon_Click);
      // 
      // toolPan
      // 
      this.toolPan.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolPan, "toolPan");
      this.toolPan.Name = "toolPan";
      this.toolPan.Padding = new System.Windows.Forms.Padding(1);
      this.toolPan.XamlImageDefinition = BriveVik.Common.Resources.PanMode;
      this.toolPan.Click += new System.EventHandler(this.toolPan_Click);
      // 
      // toolZoom
      // 
      this.toolZoom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolZoom, "toolZoom");
      this.toolZoom.Name = "toolZoom";
      this.toolZoom.Padding = new System.Windows.Forms.Padding(1);
      this.toolZoom.XamlImageDefinition = BriveVik.Common.Resources.ZoomMode;
      this.toolZoom.Click += new System.EventHandler(this.toolZoom_Click);
      // 
      // toolZoomIn
      // 
      this.toolZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolZoomIn, "toolZoomIn");
      this.toolZoomIn.Name = "toolZoomIn";
      this.toolZoomIn.Padding = new System.Windows.Forms.Padding(1);
      this.toolZoomIn.XamlImageDefinition = BriveVik.Common.Resources.ZoomIn;
      this.toolZoomIn.Click += new System.EventHandler(this.toolZoomIn_Click);
      // 
      // toolZoomOut
      // 
      this.toolZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolZoomOut, "toolZoomOut");
      this.toolZoomOut.Name = "toolZoomOut";
      this.toolZoomOut.Padding = new System.Windows.Forms.Padding(1);
      this.toolZoomOut.XamlImageDefinition = BriveVik.Common.Resources.ZoomOut;
      this.toolZoomOut.Click += new System.EventHandler(this.toolZoomOut_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Padding = new System.Windows.Forms.Padding(1);
      resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
      // 
      // toolZoomSelected
      // 
      this.toolZoomSelected.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolZoomSelected, "toolZoomSelected");
      this.toolZoomSelected.Name = "toolZoomSelected";
      this.toolZoomSelected.Padding = new System.Windows.Forms.Padding(1);
      this.toolZoomSelected.XamlImageDefinition = BriveVik.Common.Resources.ZoomSelection;
      this.toolZoomSelected.Click += new System.EventHandler(this.toolZoomSelected_Click);
      // 
      // toolZoomAll
      // 
      this.toolZoomAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolZoomAll, "toolZoomAll");
      this.toolZoomAll.Name = "toolZoomAll";
      this.toolZoomAll.Padding = new System.Windows.Forms.Padding(1);
      this.toolZoomAll.XamlImageDefinition = BriveVik.Common.Resources.Gesamtansicht;
      this.toolZoomAll.Click += new System.EventHandler(this.toolZoomAll_Click);
      // 
      // panelContent
      // 
      resources.ApplyResources(this.panelContent, "panelContent");
      this.panelContent.Name = "panelContent";
      // 
      // EasymapControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.panelContent);
      this.Controls.Add(this.toolStrip1);
      this.Name = "EasymapControl";
      this.Load += new System.EventHandler(this.EasymapControl_Load);
      this.toolStrip1.ResumeLayout(false);
      this.toolStrip1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip toolStrip1;
    private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripSplitButton toolSelect;
    private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem toolSelectPick;
    private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem toolSelectRadius;
    private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolPan;
    private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolZoom;
    private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem toolSelectRectangle;
    private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem toolSelectPolygon;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolZoomSelected;
    private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolZoomAll;
    private System.Windows.Forms.Panel panelContent;
    private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolZoomIn;
    private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolZoomOut;
    private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolSaveAs;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparatorSave;
  }
}
