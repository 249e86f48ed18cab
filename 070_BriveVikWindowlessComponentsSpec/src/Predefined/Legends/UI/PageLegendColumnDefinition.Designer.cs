namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.UI
{
	partial class PageLegendColumnDefinition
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageLegendColumnDefinition));
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonAddRow = new global::BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.toolStripButtonRemoveRow = new global::BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.toolStripButtonClose = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonMoveUp = new global::BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.toolStripButtonMoveDown = new global::BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.dataGridView1 = new global::BriveVik.Common.Controls.DataGridView.MultiSelectDataGridView();
			this.ColumnChooseText = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.ColumnEdit = new System.Windows.Forms.DataGridViewButtonColumn();
			this.toolStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripButtonAddRow,
			this.toolStripButtonRemoveRow,
			this.toolStripButtonClose,
			this.toolStripSeparator1,
			this.toolStripButtonMoveUp,
			this.toolStripButtonMoveDown});
			this.toolStrip1.Name = "toolStrip1";
			// 
			// toolStripButtonAddRow
			// 
			this.toolStripButtonAddRow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonAddRow, "toolStripButtonAddRow");
			this.toolStripButtonAddRow.Name = "toolStripButtonAddRow";
			this.toolStripButtonAddRow.XamlImageDefinition = global::BriveVik.Common.Resources.Hinzufuegen_16x;
			this.toolStripButtonAddRow.Click += new System.EventHandler(this.toolStripButtonAddRow_Click);
			// 
			// toolStripButtonRemoveRow
			// 
			this.toolStripButtonRemoveRow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonRemoveRow, "toolStripButtonRemoveRow");
			this.toolStripButtonRemoveRow.Name = "toolStripButtonRemoveRow";
			this.toolStripButtonRemoveRow.XamlImageDefinition = global::BriveVik.Common.Resources.Entfernen_16x;
			this.toolStripButtonRemoveRow.Click += new System.EventHandler(this.toolStripButtonRemoveRow_Click);
			// 
			// toolStripButtonClose
			// 
			this.toolStripButtonClose.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripButtonClose.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripButtonClose.Name = "toolStripButtonClose";
			resources.ApplyResources(this.toolStripButtonClose, "toolStripButtonClose");
			this.toolStripButtonClose.Click += new System.EventHandler(this.toolStripButtonClose_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// toolStripButtonMoveUp
			// 
			this.toolStripButtonMoveUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonMoveUp, "toolStripButtonMoveUp");
			this.toolStripButtonMoveUp.Name = "toolStripButtonMoveUp";
			this.toolStripButtonMoveUp.XamlImageDefinition = global::BriveVik.Common.Resources.Chevron_Up_16x;
			this.toolStripButtonMoveUp.Click += new System.EventHandler(this.toolStripButtonMoveUp_Click);
			// 
			// toolStripButtonMoveDown
			// 
			this.toolStripButtonMoveDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonMoveDown, "toolStripButtonMoveDown");
			this.toolStripButtonMoveDown.Name = "toolStripButtonMoveDown";
			this.toolStripButtonMoveDown.XamlImageDefinition = global::BriveVik.Common.Resources.Chevron_Down_16x;
			this.toolStripButtonMoveDown.Click += new System.EventHandler(this.toolStripButtonMoveDown_Click);
			// 
			// dataGridView1
			// 
			this.dataGridView1.AllowUserToAddRows = false;
			this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView1.ColumnHeadersVisible = false;
			this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.ColumnChooseText,
			this.ColumnEdit});
			this.dataGridView1.DeleteRowOnDeleteKey = true;
			resources.ApplyResources(this.dataGridView1, "dataGridView1");
			this.dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.dataGridView1.MultiSelectEditCell = null;
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellClick);
			this.dataGridView1.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridView1_CellFormatting);
			this.dataGridView1.CellParsing += new System.Windows.Forms.DataGridViewCellParsingEventHandler(this.dataGridView1_CellParsing);
			this.dataGridView1.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridView1_CurrentCellDirtyStateChanged);
			// 
			// ColumnChooseText
			// 
			this.ColumnChooseText.FillWeight = 86.66666F;
			resources.ApplyResources(this.ColumnChooseText, "ColumnChooseText");
			this.ColumnChooseText.MaxDropDownItems = 20;
			this.ColumnChooseText.Name = "ColumnChooseText";
			// 
			// ColumnEdit
			// 
			this.ColumnEdit.FillWeight = 13.33333F;
			resources.ApplyResources(this.ColumnEdit, "ColumnEdit");
			this.ColumnEdit.Name = "ColumnEdit";
			this.ColumnEdit.Text = "...";
			this.ColumnEdit.UseColumnTextForButtonValue = true;
			// 
			// PageLegendColumnDefinition
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.dataGridView1);
			this.Controls.Add(this.toolStrip1);
			this.Name = "PageLegendColumnDefinition";
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.ToolStrip toolStrip1;
		private global::BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButtonAddRow;
		private global::BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButtonRemoveRow;
		private System.Windows.Forms.ToolStripButton toolStripButtonClose;
		private global::BriveVik.Common.Controls.DataGridView.MultiSelectDataGridView dataGridView1;
		private System.Windows.Forms.DataGridViewComboBoxColumn ColumnChooseText;
		private System.Windows.Forms.DataGridViewButtonColumn ColumnEdit;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private global::BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButtonMoveUp;
		private global::BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButtonMoveDown;
	}
}
