namespace BriveVik.Easymap.Publisher
{
    partial class frmPage_03_Treeview_Selection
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPage_03_Treeview_Selection));
            this.toolStrip1 = new BriveVik.Easymap.Controls.Toolstrips.EMToolbar();
            this.btnTreeViewExpand = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.btnTreeViewCollapse = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.cbFilterType = new System.Windows.Forms.ToolStripComboBox();
            this.btnUncheckAll = new System.Windows.Forms.ToolStripButton();
            this.btnCheckAll = new System.Windows.Forms.ToolStripButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnApply = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.trSelection = new System.Windows.Forms.TreeView();
            this.toolStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageSizingMode = BriveVik.Common.Controls.Toolstrips.ImageSizingModes.Automatic;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnTreeViewExpand,
            this.btnTreeViewCollapse,
            this.toolStripSeparator1,
            this.cbFilterType,
            this.btnUncheckAll,
            this.btnCheckAll});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // btnTreeViewExpand
            // 
            this.btnTreeViewExpand.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnTreeViewExpand, "btnTreeViewExpand");
            this.btnTreeViewExpand.Name = "btnTreeViewExpand";
            this.btnTreeViewExpand.Padding = new System.Windows.Forms.Padding(1);
            this.btnTreeViewExpand.XamlImageDefinition = BriveVik.Common.Resources.Expand;
            this.btnTreeViewExpand.Click += new System.EventHandler(this.btnTreeViewExpand_Click);
            // 
            // btnTreeViewCollapse
            // 
            this.btnTreeViewCollapse.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnTreeViewCollapse, "btnTreeViewCollapse");
            this.btnTreeViewCollapse.Name = "btnTreeViewCollapse";
            this.btnTreeViewCollapse.Padding = new System.Windows.Forms.Padding(1);
            this.btnTreeViewCollapse.XamlImageDefinition = BriveVik.Common.Resources.Collapse;
            this.btnTreeViewCollapse.Click += new System.EventHandler(this.btnTreeViewCollapse_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Padding = new System.Windows.Forms.Padding(1);
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // cbFilterType
            // 
            this.cbFilterType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFilterType.Items.AddRange(new object[] {
            resources.GetString("cbFilterType.Items"),
            resources.GetString("cbFilterType.Items1"),
            resources.GetString("cbFilterType.Items2"),
            resources.GetString("cbFilterType.Items3")});
            this.cbFilterType.Margin = new System.Windows.Forms.Padding(8, 0, 1, 0);
            this.cbFilterType.Name = "cbFilterType";
            this.cbFilterType.Padding = new System.Windows.Forms.Padding(1);
            resources.ApplyResources(this.cbFilterType, "cbFilterType");
            this.cbFilterType.Sorted = true;
            this.cbFilterType.SelectedIndexChanged += new System.EventHandler(this.cbFilterType_SelectedIndexChanged);
            // 
            // btnUncheckAll
            // 
            this.btnUncheckAll.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnUncheckAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.btnUncheckAll, "btnUncheckAll");
            this.btnUncheckAll.Name = "btnUncheckAll";
            this.btnUncheckAll.Padding = new System.Windows.Forms.Padding(1);
            this.btnUncheckAll.Click += new System.EventHandler(this.btnUncheckAll_Click);
            // 
            // btnCheckAll
            // 
            this.btnCheckAll.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnCheckAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.btnCheckAll, "btnCheckAll");
            this.btnCheckAll.Name = "btnCheckAll";
            this.btnCheckAll.Padding = new System.Windows.Forms.Padding(1);
            this.btnCheckAll.Click += new System.EventHandler(this.btnCheckAll_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnApply);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.btnCancel);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // btnApply
            // 
            resources.ApplyResources(this.btnApply, "btnApply");
            this.btnApply.Name = "btnApply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // trSelection
            // 
            this.trSelection.CheckBoxes = true;
            resources.ApplyResources(this.trSelection, "trSelection");
            this.trSelection.Name = "trSelection";
            // 
            // frmPage_03_Treeview_Selection
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AcceptButton = this.btnApply;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.trSelection);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPage_03_Treeview_Selection";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmPage_03_Treeview_Selection_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private BriveVik.Easymap.Controls.Toolstrips.EMToolbar toolStrip1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStripButton btnCheckAll;
        private System.Windows.Forms.ToolStripButton btnUncheckAll;
        private System.Windows.Forms.TreeView trSelection;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Panel panel2;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnTreeViewExpand;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnTreeViewCollapse;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripComboBox cbFilterType;
    }
}
