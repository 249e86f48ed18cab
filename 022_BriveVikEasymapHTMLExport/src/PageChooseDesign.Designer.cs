namespace BriveVik.Easymap.HTMLExport
{
  partial class PageChooseDesign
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
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageChooseDesign));
      this.label2 = new System.Windows.Forms.Label();
      this.cmbOutputPath = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
      this.btnChooseOutputFolder = new System.Windows.Forms.Button();
      this.imageList1 = new System.Windows.Forms.ImageList(this.components);
      this.label1 = new System.Windows.Forms.Label();
      this.txtTitle = new System.Windows.Forms.TextBox();
      this.errorProvider1 = new BriveVik.Common.Controls.HighDPI.ErrorProvider(this.components);
      this.treeVorlagen = new System.Windows.Forms.TreeView();
      this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.löschenToolStripMenuItem = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
      this.mruList1 = new BriveVik.Common.Utilities.UI_Helper.MRUList.MRUList(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
      this.contextMenuStrip1.SuspendLayout();
      this.SuspendLayout();
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // cmbOutputPath
      // 
      resources.ApplyResources(this.cmbOutputPath, "cmbOutputPath");
      this.cmbOutputPath.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
      this.cmbOutputPath.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
      this.cmbOutputPath.FormattingEnabled = true;
      this.cmbOutputPath.Name = "cmbOutputPath";
      // 
      // btnChooseOutputFolder
      // 
      resources.ApplyResources(this.btnChooseOutputFolder, "btnChooseOutputFolder");
      this.btnChooseOutputFolder.Name = "btnChooseOutputFolder";
      this.btnChooseOutputFolder.UseVisualStyleBackColor = true;
      this.btnChooseOutputFolder.Click += new System.EventHandler(this.btnChooseOutputFolder_Click);
      // 
      // imageList1
      // 
      this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
      resources.ApplyResources(this.imageList1, "imageList1");
      this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      this.label1.Click += new System.EventHandler(this.label1_Click);
      // 
      // txtTitle
      // 
      resources.ApplyResources(this.txtTitle, "txtTitle");
      this.errorProvider1.SetError(this.txtTitle, resources.GetString("txtTitle.Error"));
      this.txtTitle.Name = "txtTitle";
      this.txtTitle.TextChanged += new System.EventHandler(this.txtTitle_TextChanged);
      // 
      // errorProvider1
      // 
      this.errorProvider1.ContainerControl = this;
      // 
      // treeVorlagen
      // 
      resources.ApplyResources(this.treeVorlagen, "treeVorlagen");
      this.treeVorlagen.ContextMenuStrip = this.contextMenuStrip1;
      this.treeVorlagen.FullRowSelect = true;
      this.treeVorlagen.HideSelection = false;
      this.treeVorlagen.ImageList = this.imageList1;
      this.treeVorlagen.ItemHeight = 48;
      this.treeVorlagen.LabelEdit = true;
      this.treeVorlagen.Name = "treeVorlagen";
      this.treeVorlagen.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeVorlagen_AfterLabelEdit);
      this.treeVorlagen.DoubleClick += new System.EventHandler(this.treeVorlagen_DoubleClick);
      this.treeVorlagen.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeVorlagen_AfterSelect);
      this.treeVorlagen.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeVorlagen_BeforeLabelEdit);
      this.treeVorlagen.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeVorlagen_BeforeSelect);
      this.treeVorlagen.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeVorlagen_KeyDown);
      // 
      // contextMenuStrip1
      // 
      this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.löschenToolStripMenuItem});
      this.contextMenuStrip1.Name = "contextMenuStrip1";
      resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
      this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
      // 
      // löschenToolStripMenuItem
      // 
      this.löschenToolStripMenuItem.XamlImageDefinition = BriveVik.Common.Resources.Delete;
      this.löschenToolStripMenuItem.Name = "löschenToolStripMenuItem";
      resources.ApplyResources(this.löschenToolStripMenuItem, "löschenToolStripMenuItem");
      this.löschenToolStripMenuItem.Click += new System.EventHandler(this.löschenToolStripMenuItem_Click);
      // 
      // mruList1
      // 
      this.mruList1.SubKey = "MRU\\HTMLExport";
      // 
      // PageChooseDesign
      // 
      resources.ApplyResources(this, "$this");
      this.CanBack = false;
      this.CanFinish = false;
      this.CanNext = false;
      this.Controls.Add(this.treeVorlagen);
      this.Controls.Add(this.txtTitle);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.btnChooseOutputFolder);
      this.Controls.Add(this.cmbOutputPath);
      this.Controls.Add(this.label2);
      this.MinimumSize = new System.Drawing.Size(278, 249);
      this.Name = "PageChooseDesign";
      this.PageActivating += new System.EventHandler(this.PageChooseDesign_PageActivating);
      this.Load += new System.EventHandler(this.PageChooseDesign_Load);
      this.ValidatingPage += new System.ComponentModel.CancelEventHandler(this.PageChooseDesign_ValidatingPage);
      this.NextPressed += new System.ComponentModel.CancelEventHandler(this.PageChooseDesign_FinishPressed);
      this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.PageChooseDesign_FinishPressed);
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
      this.contextMenuStrip1.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label label2;
    private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbOutputPath;
    private System.Windows.Forms.Button btnChooseOutputFolder;
    private System.Windows.Forms.ImageList imageList1;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.TextBox txtTitle;
    private BriveVik.Common.Controls.HighDPI.ErrorProvider errorProvider1;
    private BriveVik.Common.Utilities.UI_Helper.MRUList.MRUList mruList1;
    private System.Windows.Forms.TreeView treeVorlagen;
    private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
    private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem löschenToolStripMenuItem;
  }
}
