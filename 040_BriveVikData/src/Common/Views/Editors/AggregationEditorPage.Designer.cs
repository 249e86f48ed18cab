namespace BriveVik.Data.Common.Views.Editors
{
    partial class AggregationEditorPage
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AggregationEditorPage));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.joinedTables = new JoinedTableControl();
            this.toolStripTables = new BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip();
            this.toolAddTables = new System.Windows.Forms.ToolStripButton();
            this.toolAddUnion = new System.Windows.Forms.ToolStripButton();
            this.toolRemoveTable = new System.Windows.Forms.ToolStripButton();
            this.toolAddRelation = new System.Windows.Forms.ToolStripButton();
            this.toolAddSpatialRelation = new System.Windows.Forms.ToolStripButton();
            this.toolEditRelation = new System.Windows.Forms.ToolStripButton();
            this.toolRemoveRelation = new System.Windows.Forms.ToolStripButton();
            this.aggregatedColumns = new AggregatedColumnControl();
            this.toolStripColumns = new BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip();
            this.toolOrganizeColumns = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolAddColumn = new System.Windows.Forms.ToolStripMenuItem();
            this.toolRemoveColumn2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolAggregate2 = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
            this.toolColumnsAdd2 = new System.Windows.Forms.ToolStripButton();
            this.toolAddCalculatedColumn = new System.Windows.Forms.ToolStripButton();
            this.toolAddCalculatedColumn2 = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolRemoveColumn = new System.Windows.Forms.ToolStripButton();
            this.toolAggregate = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.timerStartupShowAddTables = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.toolStripTables.SuspendLayout();
            this.toolStripColumns.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.joinedTables);
            this.splitContainer1.Panel1.Controls.Add(this.toolStripTables);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.aggregatedColumns);
            this.splitContainer1.Panel2.Controls.Add(this.toolStripColumns);
            this.splitContainer1.SplitterMoving += new System.Windows.Forms.SplitterCancelEventHandler(this.splitContainer1_SplitterMoving);
            this.splitContainer1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer1_SplitterMoved);
            // 
            // joinedTables
            // 
            resources.ApplyResources(this.joinedTables, "joinedTables");
            this.joinedTables.EnableEdit = true;
            this.joinedTables.Host = null;
            this.joinedTables.Name = "joinedTables";
            this.joinedTables.SelectedRelation = null;
            this.joinedTables.SelectedTable = null;
            this.joinedTables.SelectedTableChanged += new System.EventHandler(this.joinedTables_SelectedTableChanged);
            this.joinedTables.SelectedRelationChanged += new System.EventHandler(this.joinedTables_SelectedRelationChanged);
            // 
            // toolStripTables
            // 
            this.toolStripTables.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripTables.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolAddTables,
            this.toolAddUnion,
            this.toolRemoveTable,
            this.toolAddRelation,
            this.toolAddSpatialRelation,
            this.toolEditRelation,
            this.toolRemoveRelation});
            resources.ApplyResources(this.toolStripTables, "toolStripTables");
            this.toolStripTables.Name = "toolStripTables";
            // 
            // toolAddTables
            // 
            this.toolAddTables.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolAddTables, "toolAddTables");
            this.toolAddTables.Name = "toolAddTables";
            this.toolAddTables.Padding = new System.Windows.Forms.Padding(1);
            this.toolAddTables.Click += new System.EventHandler(this.toolAddTables_Click);
            // 
            // toolAddUnion
            // 
            this.toolAddUnion.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolAddUnion, "toolAddUnion");
            this.toolAddUnion.Name = "toolAddUnion";
            this.toolAddUnion.Padding = new System.Windows.Forms.Padding(1);
            this.toolAddUnion.Click += new System.EventHandler(this.toolAddUnion_Click);
            // 
            // toolRemoveTable
            // 
            this.toolRemoveTable.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolRemoveTable, "toolRemoveTable");
            this.toolRemoveTable.Name = "toolRemoveTable";
            this.toolRemoveTable.Padding = new System.Windows.Forms.Padding(1);
            this.toolRemoveTable.Click += new System.EventHandler(this.toolRemoveTable_Click);
            // 
            // toolAddRelation
            // 
            this.toolAddRelation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolAddRelation, "toolAddRelation");
            this.toolAddRelation.Name = "toolAddRelation";
            this.toolAddRelation.Padding = new System.Windows.Forms.Padding(1);
            this.toolAddRelation.Click += new System.EventHandler(this.toolAddRelation_Click);
            // 
            // toolAddSpatialRelation
            // 
            this.toolAddSpatialRelation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolAddSpatialRelation, "toolAddSpatialRelation");
            this.toolAddSpatialRelation.Name = "toolAddSpatialRelation";
            this.toolAddSpatialRelation.Padding = new System.Windows.Forms.Padding(1);
            this.toolAddSpatialRelation.Click += new System.EventHandler(this.toolAddSpatialReleation_Click);
            // 
            // toolEditRelation
            // 
            this.toolEditRelation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolEditRelation, "toolEditRelation");
            this.toolEditRelation.Name = "toolEditRelation";
            this.toolEditRelation.Padding = new System.Windows.Forms.Padding(1);
            this.toolEditRelation.Click += new System.EventHandler(this.toolEditRelation_Click);
            // 
            // toolRemoveRelation
            // 
            this.toolRemoveRelation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolRemoveRelation, "toolRemoveRelation");
            this.toolRemoveRelation.Name = "toolRemoveRelation";
            this.toolRemoveRelation.Padding = new System.Windows.Forms.Padding(1);
            this.toolRemoveRelation.Click += new System.EventHandler(this.toolRemoveRelation_Click);
            // 
            // aggregatedColumns
            // 
            resources.ApplyResources(this.aggregatedColumns, "aggregatedColumns");
            this.aggregatedColumns.Host = null;
            this.aggregatedColumns.Name = "aggregatedColumns";
            this.aggregatedColumns.SelectedControl = null;
            this.aggregatedColumns.ShowAggregation = false;
            // 
            // toolStripColumns
            // 
            this.toolStripColumns.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripColumns.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolOrganizeColumns,
            this.toolColumnsAdd2,
            this.toolAddCalculatedColumn,
            this.toolAddCalculatedColumn2,
            this.toolRemoveColumn,
            this.toolAggregate});
            resources.ApplyResources(this.toolStripColumns, "toolStripColumns");
            this.toolStripColumns.Name = "toolStripColumns";
            // 
            // toolOrganizeColumns
            // 
            this.toolOrganizeColumns.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolOrganizeColumns.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolAddColumn,
            this.toolRemoveColumn2,
            this.toolStripSeparator2,
            this.toolAggregate2});
            resources.ApplyResources(this.toolOrganizeColumns, "toolOrganizeColumns");
            this.toolOrganizeColumns.Name = "toolOrganizeColumns";
            this.toolOrganizeColumns.Padding = new System.Windows.Forms.Padding(1);
            // 
            // toolAddColumn
            // 
            this.toolAddColumn.Name = "toolAddColumn";
            resources.ApplyResources(this.toolAddColumn, "toolAddColumn");
            this.toolAddColumn.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // toolRemoveColumn2
            // 
            resources.ApplyResources(this.toolRemoveColumn2, "toolRemoveColumn2");
            this.toolRemoveColumn2.Name = "toolRemoveColumn2";
            this.toolRemoveColumn2.Click += new System.EventHandler(this.toolRemoveColumn_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolAggregate2
            // 
            resources.ApplyResources(this.toolAggregate2, "toolAggregate2");
            this.toolAggregate2.Name = "toolAggregate2";
            this.toolAggregate2.XamlImageDefinition = BriveVik.Common.Resources.Summenzeile;
            this.toolAggregate2.Click += new System.EventHandler(this.toolAggregate_Click);
            // 
            // toolColumnsAdd2
            // 
            this.toolColumnsAdd2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolColumnsAdd2, "toolColumnsAdd2");
            this.toolColumnsAdd2.Name = "toolColumnsAdd2";
            this.toolColumnsAdd2.Padding = new System.Windows.Forms.Padding(1);
            this.toolColumnsAdd2.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // toolAddCalculatedColumn
            // 
            this.toolAddCalculatedColumn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolAddCalculatedColumn, "toolAddCalculatedColumn");
            this.toolAddCalculatedColumn.Name = "toolAddCalculatedColumn";
            this.toolAddCalculatedColumn.Padding = new System.Windows.Forms.Padding(1);
            this.toolAddCalculatedColumn.Click += new System.EventHandler(this.toolAddCalculatedColumn_Click);
            // 
            // toolAddCalculatedColumn2
            // 
            this.toolAddCalculatedColumn2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolAddCalculatedColumn2, "toolAddCalculatedColumn2");
            this.toolAddCalculatedColumn2.Name = "toolAddCalculatedColumn2";
            this.toolAddCalculatedColumn2.Padding = new System.Windows.Forms.Padding(1);
            this.toolAddCalculatedColumn2.DropDownOpening += new System.EventHandler(this.toolAddCalculatedColumn2_DropDownOpening);
            // 
            // toolRemoveColumn
            // 
            this.toolRemoveColumn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolRemoveColumn, "toolRemoveColumn");
            this.toolRemoveColumn.Name = "toolRemoveColumn";
            this.toolRemoveColumn.Padding = new System.Windows.Forms.Padding(1);
            this.toolRemoveColumn.Click += new System.EventHandler(this.toolRemoveColumn_Click);
            // 
            // toolAggregate
            // 
            this.toolAggregate.CheckOnClick = true;
            resources.ApplyResources(this.toolAggregate, "toolAggregate");
            this.toolAggregate.Name = "toolAggregate";
            this.toolAggregate.Padding = new System.Windows.Forms.Padding(1);
            this.toolAggregate.XamlImageDefinition = BriveVik.Common.Resources.Summenzeile;
            this.toolAggregate.Click += new System.EventHandler(this.toolAggregate_Click);
            // 
            // timerStartupShowAddTables
            // 
            this.timerStartupShowAddTables.Tick += new System.EventHandler(this.timerStartupShowAddTables_Tick);
            // 
            // AggregationEditorPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "AggregationEditorPage";
            this.ShowApply = true;
            this.ShowBack = false;
            this.ShowNext = false;
            this.PageActivating += new System.EventHandler(this.AggregationEditorPage_PageActivating);
            this.NextPressed += new System.ComponentModel.CancelEventHandler(this.AggregationEditorPage_FinishPressed);
            this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.AggregationEditorPage_FinishPressed);
            this.Load += new System.EventHandler(this.AggregationEditorPage_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.toolStripTables.ResumeLayout(false);
            this.toolStripTables.PerformLayout();
            this.toolStripColumns.ResumeLayout(false);
            this.toolStripColumns.PerformLayout();
            this.ResumeLayout(false);
        }

        private AggregatedColumnControl aggregatedColumns;
        private JoinedTableControl joinedTables;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip toolStripTables;
        private BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip toolStripColumns;
        private System.Windows.Forms.ToolStripButton toolColumnsAdd2;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolAggregate;
        private System.Windows.Forms.ToolStripButton toolRemoveTable;
        private System.Windows.Forms.ToolStripButton toolRemoveColumn;
        private System.Windows.Forms.ToolStripButton toolRemoveRelation;
        private System.Windows.Forms.ToolStripButton toolAddRelation;
        private System.Windows.Forms.ToolStripButton toolEditRelation;
        private System.Windows.Forms.ToolStripDropDownButton toolOrganizeColumns;
        private System.Windows.Forms.ToolStripMenuItem toolAddColumn;
        private System.Windows.Forms.ToolStripMenuItem toolRemoveColumn2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem toolAggregate2;
        private System.Windows.Forms.ToolStripButton toolAddTables;
        private System.Windows.Forms.Timer timerStartupShowAddTables;
        private System.Windows.Forms.ToolStripButton toolAddCalculatedColumn;
        private System.Windows.Forms.ToolStripDropDownButton toolAddCalculatedColumn2;
        private System.Windows.Forms.ToolStripButton toolAddUnion;
        private System.Windows.Forms.ToolStripButton toolAddSpatialRelation;
    }
}
