namespace BriveVik.Easymap.App.CalculatedData.UI
{
	partial class EMReferenceColumnEditorPage
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EMReferenceColumnEditorPage));
			this.label1 = new System.Windows.Forms.Label();
			this.cmbSourceKeyColumn = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.cmbMatchType = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
			this.label6 = new System.Windows.Forms.Label();
			this.cmbAggregation = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
			this.cmbForeignValueColumn = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2();
			this.label4 = new System.Windows.Forms.Label();
			this.cmbForeignKeyColumn = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2();
			this.label3 = new System.Windows.Forms.Label();
			this.cmbForeignTable = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree();
			this.label2 = new System.Windows.Forms.Label();
			this.lblAggregation = new System.Windows.Forms.Label();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.txtCaption = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// cmbSourceKeyColumn
			// 
			resources.ApplyResources(this.cmbSourceKeyColumn, "cmbSourceKeyColumn");
			this.cmbSourceKeyColumn.AutosizeDropDownWidth = false;
			this.cmbSourceKeyColumn.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
			this.cmbSourceKeyColumn.Name = "cmbSourceKeyColumn";
			this.cmbSourceKeyColumn.SelectedItemChanged += new System.EventHandler(this.cmbSourceKeyColumn_SelectedIndexChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.cmbSourceKeyColumn);
			this.groupBox1.Controls.Add(this.label1);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.cmbMatchType);
			this.groupBox2.Controls.Add(this.label6);
			this.groupBox2.Controls.Add(this.cmbAggregation);
			this.groupBox2.Controls.Add(this.cmbForeignValueColumn);
			this.groupBox2.Controls.Add(this.label4);
			this.groupBox2.Controls.Add(this.cmbForeignKeyColumn);
			this.groupBox2.Controls.Add(this.label3);
			this.groupBox2.Controls.Add(this.cmbForeignTable);
			this.groupBox2.Controls.Add(this.label2);
			this.groupBox2.Controls.Add(this.lblAggregation);
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// cmbMatchType
			// 
			resources.ApplyResources(this.cmbMatchType, "cmbMatchType");
			this.cmbMatchType.DisplayMember = "Value";
			this.cmbMatchType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbMatchType.DropDownWidth = 160;
			this.cmbMatchType.FormattingEnabled = true;
			this.cmbMatchType.Name = "cmbMatchType";
			this.cmbMatchType.ValueMember = "Key";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// cmbAggregation
			// 
			resources.ApplyResources(this.cmbAggregation, "cmbAggregation");
			this.cmbAggregation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAggregation.DropDownWidth = 160;
			this.cmbAggregation.FormattingEnabled = true;
			this.cmbAggregation.Name = "cmbAggregation";
			this.cmbAggregation.SelectedIndexChanged += new System.EventHandler(this.cmbAggregation_SelectedIndexChanged);
			// 
			// cmbForeignValueColumn
			// 
			resources.ApplyResources(this.cmbForeignValueColumn, "cmbForeignValueColumn");
			this.cmbForeignValueColumn.AutosizeDropDownWidth = false;
			this.cmbForeignValueColumn.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
			this.cmbForeignValueColumn.Name = "cmbForeignValueColumn";
			this.cmbForeignValueColumn.SelectedItemChanged += new System.EventHandler(this.cmbForeignValueColumn_SelectedIndexChanged);
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// cmbForeignKeyColumn
			// 
			resources.ApplyResources(this.cmbForeignKeyColumn, "cmbForeignKeyColumn");
			this.cmbForeignKeyColumn.AutosizeDropDownWidth = false;
			this.cmbForeignKeyColumn.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
			this.cmbForeignKeyColumn.Name = "cmbForeignKeyColumn";
			this.cmbForeignKeyColumn.SelectedItemChanged += new System.EventHandler(this.cmbForeignKeyColumn_SelectedIndexChanged);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// cmbForeignTable
			// 
			resources.ApplyResources(this.cmbForeignTable, "cmbForeignTable");
			this.cmbForeignTable.AutosizeDropDownWidth = false;
			this.cmbForeignTable.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
			this.cmbForeignTable.Name = "cmbForeignTable";
			this.cmbForeignTable.SelectedItemChanged += new System.EventHandler(this.cmbForeignTable_SelectedIndexChanged);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// lblAggregation
			// 
			resources.ApplyResources(this.lblAggregation, "lblAggregation");
			this.lblAggregation.Name = "lblAggregation";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.txtCaption);
			this.groupBox3.Controls.Add(this.label5);
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// txtCaption
			// 
			resources.ApplyResources(this.txtCaption, "txtCaption");
			this.txtCaption.Name = "txtCaption";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// EMReferenceColumnEditorPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.groupBox3);
			this.MinimumSize = new System.Drawing.Size(400, 330);
			this.Name = "EMReferenceColumnEditorPage";
			this.PageActivating += new System.EventHandler(this.EMReferenceColumnEditorPage_PageActivating);
			this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.EMReferenceColumnEditorPage_FinishPressed);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Label label1;
		private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2 cmbSourceKeyColumn;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label4;
		private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2 cmbForeignKeyColumn;
		private System.Windows.Forms.Label label3;
		private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree cmbForeignTable;
		private System.Windows.Forms.Label label2;
		private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2 cmbForeignValueColumn;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.TextBox txtCaption;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label lblAggregation;
		private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbAggregation;
		private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbMatchType;
		private System.Windows.Forms.Label label6;
	}
}
