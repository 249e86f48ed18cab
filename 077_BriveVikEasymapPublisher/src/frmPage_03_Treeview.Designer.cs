namespace BriveVik.Easymap.Publisher
{
    partial class frmPage_03_Treeview
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPage_03_Treeview));
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.tvElements = new System.Windows.Forms.TreeView();
            this.imgList = new System.Windows.Forms.ImageList(this.components);
            this.propertyGrid = new BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid(this.components);
            this.ctxMenuPropertyGrid = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.btnCtxPgOnSelection = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxMenuTreeView = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStrip1 = new BriveVik.Easymap.Controls.Toolstrips.EMToolbar();
            this.btnTreeViewExpand = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.btnTreeViewCollapse = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnMoveUp = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.btnMoveDown = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.btnTreeViewReset = new System.Windows.Forms.ToolStripDropDownButton();
            this.btnTreeViewResetUpload = new System.Windows.Forms.ToolStripMenuItem();
            this.btnTreeViewResetVisible = new System.Windows.Forms.ToolStripMenuItem();
            this.btnTreeViewResetOrder = new System.Windows.Forms.ToolStripMenuItem();
            this.btnTreeViewResetAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnTransferValues = new System.Windows.Forms.ToolStripButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.propertyGrid)).BeginInit();
            this.ctxMenuPropertyGrid.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.tvElements);
            resources.ApplyResources(this.splitContainer.Panel1, "splitContainer.Panel1");
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.propertyGrid);
            resources.ApplyResources(this.splitContainer.Panel2, "splitContainer.Panel2");
            // 
            // tvElements
            // 
            resources.ApplyResources(this.tvElements, "tvElements");
            this.tvElements.HideSelection = false;
            this.tvElements.ImageList = this.imgList;
            this.tvElements.Name = "tvElements";
            this.tvElements.NodeMouseHover += new System.Windows.Forms.TreeNodeMouseHoverEventHandler(this.tvElements_NodeMouseHover);
            this.tvElements.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvElements_AfterSelect);
            this.tvElements.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvElements_NodeMouseDoubleClick);
            this.tvElements.Enter += new System.EventHandler(this.tvElements_Enter);
            this.tvElements.Leave += new System.EventHandler(this.tvElements_Leave);
            this.tvElements.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tvElements_MouseUp);
            // 
            // imgList
            // 
            this.imgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgList.ImageStream")));
            this.imgList.TransparentColor = System.Drawing.Color.Transparent;
            this.imgList.Images.SetKeyName(0, "Upload_No");
            this.imgList.Images.SetKeyName(1, "Upload_NotSupported");
            this.imgList.Images.SetKeyName(2, "Upload_None");
            this.imgList.Images.SetKeyName(3, "Upload_Yes");
            this.imgList.Images.SetKeyName(4, "Upload_YesNotVisible");
            this.imgList.Images.SetKeyName(5, "TreeView_MoveUp");
            this.imgList.Images.SetKeyName(6, "TreeView_MoveDown");
            // 
            // propertyGrid
            // 
            this.propertyGrid.CategoryForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.propertyGrid.ContextMenuStrip = this.ctxMenuPropertyGrid;
            resources.ApplyResources(this.propertyGrid, "propertyGrid");
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.Enter += new System.EventHandler(this.propertyGrid_Enter);
            this.propertyGrid.MouseClick += new System.Windows.Forms.MouseEventHandler(this.propertyGrid_MouseClick);
            // 
            // ctxMenuPropertyGrid
            // 
            this.ctxMenuPropertyGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnCtxPgOnSelection});
            this.ctxMenuPropertyGrid.Name = "ctxMenuPropertyGrid";
            resources.ApplyResources(this.ctxMenuPropertyGrid, "ctxMenuPropertyGrid");
            this.ctxMenuPropertyGrid.Opening += new System.ComponentModel.CancelEventHandler(this.ctxMenuPropertyGrid_Opening);
            // 
            // btnCtxPgOnSelection
            // 
            this.btnCtxPgOnSelection.Name = "btnCtxPgOnSelection";
            resources.ApplyResources(this.btnCtxPgOnSelection, "btnCtxPgOnSelection");
            this.btnCtxPgOnSelection.Click += new System.EventHandler(this.btnCtxPgOnSelection_Click);
            // 
            // ctxMenuTreeView
            // 
            this.ctxMenuTreeView.Name = "ctxMenuTreeView";
            resources.ApplyResources(this.ctxMenuTreeView, "ctxMenuTreeView");
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnTreeViewExpand,
            this.btnTreeViewCollapse,
            this.toolStripSeparator1,
            this.btnMoveUp,
            this.btnMoveDown,
            this.toolStripSeparator3,
            this.btnTreeViewReset,
            this.toolStripSeparator2,
            this.btnTransferValues});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // btnTreeViewExpand
            // 
            this.btnTreeViewExpand.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnTreeViewExpand, "btnTreeViewExpand");
            this.btnTreeViewExpand.Name = "btnTreeViewExpand";
            this.btnTreeViewExpand.Padding = new System.Windows.Forms.Padding(1);
            this.btnTreeViewExpand.XamlImageDefinition = Common.Resources.Expand;
            this.btnTreeViewExpand.Click += new System.EventHandler(this.btnTreeViewExpand_Click);
            // 
            // btnTreeViewCollapse
            // 
            this.btnTreeViewCollapse.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnTreeViewCollapse, "btnTreeViewCollapse");
            this.btnTreeViewCollapse.Name = "btnTreeViewCollapse";
            this.btnTreeViewCollapse.Padding = new System.Windows.Forms.Padding(1);
            this.btnTreeViewCollapse.XamlImageDefinition = Common.Resources.Collapse;
            this.btnTreeViewCollapse.Click += new System.EventHandler(this.btnTreeViewCollapse_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Padding = new System.Windows.Forms.Padding(1);
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // btnMoveUp
            // 
            this.btnMoveUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnMoveUp, "btnMoveUp");
            this.btnMoveUp.Name = "btnMoveUp";
            this.btnMoveUp.Padding = new System.Windows.Forms.Padding(1);
            this.btnMoveUp.XamlImageDefinition = Common.Resources.Nach_Oben;
            this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
            // 
            // btnMoveDown
            // 
            this.btnMoveDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnMoveDown, "btnMoveDown");
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.Padding = new System.Windows.Forms.Padding(1);
            this.btnMoveDown.XamlImageDefinition = Common.Resources.Nach_Unten;
            this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Padding = new System.Windows.Forms.Padding(1);
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // btnTreeViewReset
            // 
            this.btnTreeViewReset.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnTreeViewReset.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnTreeViewReset.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnTreeViewResetUpload,
            this.btnTreeViewResetVisible,
            this.btnTreeViewResetOrder,
            this.btnTreeViewResetAll});
            resources.ApplyResources(this.btnTreeViewReset, "btnTreeViewReset");
            this.btnTreeViewReset.Name = "btnTreeViewReset";
            this.btnTreeViewReset.Padding = new System.Windows.Forms.Padding(1);
            // 
            // btnTreeViewResetUpload
            // 
            this.btnTreeViewResetUpload.Name = "btnTreeViewResetUpload";
            resources.ApplyResources(this.btnTreeViewResetUpload, "btnTreeViewResetUpload");
            this.btnTreeViewResetUpload.Click += new System.EventHandler(this.btnTreeViewResetUpload_Click);
            // 
            // btnTreeViewResetVisible
            // 
            this.btnTreeViewResetVisible.Name = "btnTreeViewResetVisible";
            resources.ApplyResources(this.btnTreeViewResetVisible, "btnTreeViewResetVisible");
            this.btnTreeViewResetVisible.Click += new System.EventHandler(this.btnTreeViewResetVisible_Click);
            // 
            // btnTreeViewResetOrder
            // 
            this.btnTreeViewResetOrder.Name = "btnTreeViewResetOrder";
            resources.ApplyResources(this.btnTreeViewResetOrder, "btnTreeViewResetOrder");
            this.btnTreeViewResetOrder.Click += new System.EventHandler(this.btnTreeViewResetOrder_Click);
            // 
            // btnTreeViewResetAll
            // 
            this.btnTreeViewResetAll.Name = "btnTreeViewResetAll";
            resources.ApplyResources(this.btnTreeViewResetAll, "btnTreeViewResetAll");
            this.btnTreeViewResetAll.Click += new System.EventHandler(this.btnTreeViewResetAll_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Padding = new System.Windows.Forms.Padding(1);
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // btnTransferValues
            // 
            this.btnTransferValues.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnTransferValues.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.btnTransferValues, "btnTransferValues");
            this.btnTransferValues.Name = "btnTransferValues";
            this.btnTransferValues.Padding = new System.Windows.Forms.Padding(1);
            this.btnTransferValues.Click += new System.EventHandler(this.btnTransferValues_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // frmPage_03_Treeview
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "frmPage_03_Treeview";
            this.PageActivating += new System.EventHandler(this.frmPage_03_Treeview_PageActivating);
            this.PageDeactivating += new System.EventHandler(this.frmPage_03_Treeview_PageDeactivating);
            this.NextPressed += new System.ComponentModel.CancelEventHandler(this.frmPage_03_Treeview_NextPressed);
            this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.frmPage_03_Treeview_FinishPressed);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.propertyGrid)).EndInit();
            this.ctxMenuPropertyGrid.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private BriveVik.Easymap.Controls.Toolstrips.EMToolbar toolStrip1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.TreeView tvElements;
        private System.Windows.Forms.ImageList imgList;
        private Common.Controls.PropertyEditors.CommitablePropertyGrid propertyGrid;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ContextMenuStrip ctxMenuPropertyGrid;
        private System.Windows.Forms.ToolStripMenuItem btnCtxPgOnSelection;
        private System.Windows.Forms.ContextMenuStrip ctxMenuTreeView;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton btnTransferValues;
        private System.Windows.Forms.ToolStripDropDownButton btnTreeViewReset;
        private System.Windows.Forms.ToolStripMenuItem btnTreeViewResetUpload;
        private System.Windows.Forms.ToolStripMenuItem btnTreeViewResetVisible;
        private System.Windows.Forms.ToolStripMenuItem btnTreeViewResetOrder;
        private System.Windows.Forms.ToolStripMenuItem btnTreeViewResetAll;
        private Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnTreeViewExpand;
        private Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnTreeViewCollapse;
        private Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnMoveUp;
        private Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnMoveDown;
    }
}
