namespace BriveVik.Easymap.Publisher
{
    partial class frmPage_02a_WorkbookSelection
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private global::System.Windows.Forms.ImageList imageListLarge;
        private global::BriveVik.Easymap.Controls.Toolstrips.EMToolbar emToolbar2;
        private System.Windows.Forms.ToolStripDropDownButton btnLoginControl;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TabControl tabWorkbooks;
        private System.Windows.Forms.TabPage tabPageOwner;
        private System.Windows.Forms.ListView lvWorkbookOwner;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.TabPage tabPageAdmin;
        private System.Windows.Forms.ListView lvWorkbookAdmin;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPage_02a_WorkbookSelection));
            this.imageListLarge = new System.Windows.Forms.ImageList(this.components);
            this.emToolbar2 = new BriveVik.Easymap.Controls.Toolstrips.EMToolbar();
            this.btnLoginControl = new System.Windows.Forms.ToolStripDropDownButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tabWorkbooks = new System.Windows.Forms.TabControl();
            this.tabPageOwner = new System.Windows.Forms.TabPage();
            this.lvWorkbookOwner = new System.Windows.Forms.ListView();
            this.columnHeader1 = (new System.Windows.Forms.ColumnHeader());
            this.columnHeader2 = (new System.Windows.Forms.ColumnHeader());
            this.columnHeader4 = (new System.Windows.Forms.ColumnHeader());
            this.tabPageAdmin = new System.Windows.Forms.TabPage();
            this.lvWorkbookAdmin = new System.Windows.Forms.ListView();
            this.columnHeader3 = (new System.Windows.Forms.ColumnHeader());
            this.columnHeader5 = (new System.Windows.Forms.ColumnHeader());
            this.columnHeader6 = (new System.Windows.Forms.ColumnHeader());
            this.emToolbar2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabWorkbooks.SuspendLayout();
            this.tabPageOwner.SuspendLayout();
            this.tabPageAdmin.SuspendLayout();
            this.SuspendLayout();
            #region imageListLarge

            // 
            // imageListLarge
            // 
            this.imageListLarge.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListLarge.ImageStream")));
            this.imageListLarge.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListLarge.Images.SetKeyName(0, "layers.png");

            #endregion
            #region emToolbar2

            // 
            // emToolbar2
            // 
            resources.ApplyResources(this.emToolbar2, "emToolbar2");
            this.emToolbar2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                                                                                         this.btnLoginControl});
            this.emToolbar2.Name = "emToolbar2";
            #endregion
            #region btnLoginControl

            // 
            // btnLoginControl
            // 
            resources.ApplyResources(this.btnLoginControl, "btnLoginControl");
            this.btnLoginControl.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnLoginControl.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnLoginControl.Name = "btnLoginControl";
            this.btnLoginControl.Padding = new System.Windows.Forms.Padding(1);

            #endregion
            #region panel1

            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.tabWorkbooks);
            this.panel1.Name = "panel1";

            #endregion
            #region tabWorkbooks

            // 
            // tabWorkbooks
            // 
            resources.ApplyResources(this.tabWorkbooks, "tabWorkbooks");
            this.tabWorkbooks.Controls.Add(this.tabPageOwner);
            this.tabWorkbooks.Controls.Add(this.tabPageAdmin);
            this.tabWorkbooks.Name = "tabWorkbooks";
            this.tabWorkbooks.SelectedIndex = 0;
            #region tabPageOwner

            // 
            // tabPageOwner
            // 
            resources.ApplyResources(this.tabPageOwner, "tabPageOwner");
            this.tabPageOwner.Controls.Add(this.lvWorkbookOwner);
            this.tabPageOwner.Name = "tabPageOwner";
            this.tabPageOwner.UseVisualStyleBackColor = true;
            // 
            // lvWorkbookOwner
            // 
            resources.ApplyResources(this.lvWorkbookOwner, "lvWorkbookOwner");
            this.lvWorkbookOwner.Columns.AddRange(
                new System.Windows.Forms.ColumnHeader[]{
                                                           this.columnHeader1, this.columnHeader2, this.columnHeader4});
            this.lvWorkbookOwner.FullRowSelect = true;
            this.lvWorkbookOwner.GridLines = true;
            this.lvWorkbookOwner.HideSelection = false;
            this.lvWorkbookOwner.LargeImageList = this.imageListLarge;
            this.lvWorkbookOwner.MultiSelect = false;
            this.lvWorkbookOwner.Name = "lvWorkbookOwner";
            this.lvWorkbookOwner.ShowItemToolTips = true;
            this.lvWorkbookOwner.SmallImageList = this.imageListLarge;
            this.lvWorkbookOwner.TileSize = new System.Drawing.Size(560, 30);
            this.lvWorkbookOwner.UseCompatibleStateImageBehavior = false;
            this.lvWorkbookOwner.View = System.Windows.Forms.View.Tile;
            this.lvWorkbookOwner.SelectedIndexChanged += new System.EventHandler(this.lvWorkbookOwner_SelectedIndexChanged);
            this.lvWorkbookOwner.DoubleClick += new System.EventHandler(this.lvWorkbookOwner_DoubleClick);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            #endregion
            #region tabPageAdmin

            // 
            // tabPageAdmin
            // 
            resources.ApplyResources(this.tabPageAdmin, "tabPageAdmin");
            this.tabPageAdmin.Controls.Add(this.lvWorkbookAdmin);
            this.tabPageAdmin.Name = "tabPageAdmin";
            this.tabPageAdmin.UseVisualStyleBackColor = true;
            // 
            // lvWorkbookAdmin
            // 
            resources.ApplyResources(this.lvWorkbookAdmin, "lvWorkbookAdmin");
            this.lvWorkbookAdmin.Columns.AddRange(
                new System.Windows.Forms.ColumnHeader[]{
                                                            this.columnHeader3, this.columnHeader5, this.columnHeader6});
            this.lvWorkbookAdmin.FullRowSelect = true;
            this.lvWorkbookAdmin.GridLines = true;
            this.lvWorkbookAdmin.HideSelection = false;
            this.lvWorkbookAdmin.LargeImageList = this.imageListLarge;
            this.lvWorkbookAdmin.MultiSelect = false;
            this.lvWorkbookAdmin.Name = "lvWorkbookAdmin";
            this.lvWorkbookAdmin.ShowItemToolTips = true;
            this.lvWorkbookAdmin.SmallImageList = this.imageListLarge;
            this.lvWorkbookAdmin.TileSize = new System.Drawing.Size(560, 30);
            this.lvWorkbookAdmin.UseCompatibleStateImageBehavior = false;
            this.lvWorkbookAdmin.View = System.Windows.Forms.View.Tile;
            this.lvWorkbookAdmin.SelectedIndexChanged += new System.EventHandler(this.lvWorkbookAdmin_SelectedIndexChanged);
            this.lvWorkbookAdmin.DoubleClick += new System.EventHandler(this.lvWorkbookAdmin_DoubleClick);
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // columnHeader5
            // 
            resources.ApplyResources(this.columnHeader5, "columnHeader5");
            // 
            // columnHeader6
            // 
            resources.ApplyResources(this.columnHeader6, "columnHeader6");
            #endregion
            #region frmPage_02a_WorkbookSelection

            // 
            // this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CanFinish = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.emToolbar2);
            this.Name = "frmPage_02a_WorkbookSelection";
            this.PageActivating += new System.EventHandler(this.frmPage_02a_WorkbookSelection_PageActivating);
            this.NextPressed += new System.ComponentModel.CancelEventHandler(this.frmPage_02a_WorkbookSelection_NextPressed);
            this.emToolbar2.ResumeLayout(false);
            this.emToolbar2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.tabWorkbooks.ResumeLayout(false);
            this.tabPageOwner.ResumeLayout(false);
            this.tabPageAdmin.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
            #endregion
            #endregion
        }

        #endregion Windows Form Designer generated code
    }
}
