namespace BriveVik.Data.Common.Views.Editors
{
    partial class PageAddUnion
    {
        private global::System.ComponentModel.IContainer components = null;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Legen Sie diese Methode nicht mit dem Code-Editor.
        /// der Erstellungsprojektmappe erstellen.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageAddUnion));
            this.cmbSrc = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree();
            this.cmbTarget = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.gridColumns = new System.Windows.Forms.DataGridView();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle24 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle25 = new System.Windows.Forms.DataGridViewCellStyle();
            this.ColumnLeft = new BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn();
            this.ColumnRight = new BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridColumns)).BeginInit();
            this.SuspendLayout();
            // 
            // cmbSrc
            // 
            this.cmbSrc.AutosizeDropDownWidth = true;
            this.cmbSrc.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
            this.cmbSrc.DropDownControl = null;
            resources.ApplyResources(this.cmbSrc, "cmbSrc");
            this.cmbSrc.Name = "cmbSrc";
            this.cmbSrc.SelectedItemChanged += new System.EventHandler(this.cmbSrc_SelectedItemChanged);
            // 
            // cmbTarget
            // 
            resources.ApplyResources(this.cmbTarget, "cmbTarget");
            this.cmbTarget.AutosizeDropDownWidth = true;
            this.cmbTarget.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
            this.cmbTarget.DropDownControl = null;
            this.cmbTarget.Name = "cmbTarget";
            this.cmbTarget.SelectedItemChanged += new System.EventHandler(this.cmbTarget_SelectedItemChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.label1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.cmbSrc);
            this.panel3.Controls.Add(this.cmbTarget);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.gridColumns);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // gridColumns
            // 
            this.gridColumns.AllowUserToAddRows = false;
            this.gridColumns.AllowUserToDeleteRows = false;
            this.gridColumns.AllowUserToResizeRows = false;
            this.gridColumns.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridColumns.ColumnHeadersVisible = false;
            this.gridColumns.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnLeft,
            this.ColumnRight});
            resources.ApplyResources(this.gridColumns, "gridColumns");
            this.gridColumns.Name = "gridColumns";
            this.gridColumns.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridColumns_KeyDown);
            this.gridColumns.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.gridColumns_PreviewKeyDown);
            // 
            // ColumnLeft
            // 
            this.ColumnLeft.DefaultCellStyle = dataGridViewCellStyle24;
            resources.ApplyResources(this.ColumnLeft, "ColumnLeft");
            this.ColumnLeft.Name = "ColumnLeft";
            this.ColumnLeft.ReadOnly = true;
            // 
            // ColumnRight
            // 
            this.ColumnRight.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnRight.DefaultCellStyle = dataGridViewCellStyle25;
            resources.ApplyResources(this.ColumnRight, "ColumnRight");
            this.ColumnRight.Name = "ColumnRight";
            // 
            // PageAddUnion
            // 
            resources.ApplyResources(this, "$this");
            this.CanBack = false;
            this.CanNext = false;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "PageAddUnion";
            this.ShowBack = false;
            this.ShowNext = false;
            this.PageActivating += new System.EventHandler(this.PageAddUnion_PageActivating);
            this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.PageAddUnion_FinishPressed);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridColumns)).EndInit();
            this.ResumeLayout(false);

        }
                private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree cmbSrc;
        private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree cmbTarget;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.DataGridView gridColumns;
        private BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn ColumnLeft;
        private BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn ColumnRight;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label label1;

        #endregion


    }
}
