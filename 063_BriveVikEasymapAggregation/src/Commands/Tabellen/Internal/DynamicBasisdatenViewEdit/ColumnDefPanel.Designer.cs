namespace BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.DynamicBasisdatenViewEdit
	{
	partial class ColumnDefPanel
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnDefPanel));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.ColumnSpalte = new BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn();
            this.ColumnCaption = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnAggregat = new BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnSpalte,
            this.ColumnCaption,
            this.ColumnAggregat});
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridView1.RowTemplate.Height = 24;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            this.dataGridView1.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridView1_CurrentCellDirtyStateChanged);
            this.dataGridView1.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridView1_DataError);
            this.dataGridView1.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.dataGridView1_RowsRemoved);
            // 
            // ColumnSpalte
            // 
            this.ColumnSpalte.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.ColumnSpalte, "ColumnSpalte");
            this.ColumnSpalte.Name = "ColumnSpalte";
            // 
            // ColumnCaption
            // 
            resources.ApplyResources(this.ColumnCaption, "ColumnCaption");
            this.ColumnCaption.Name = "ColumnCaption";
            // 
            // ColumnAggregat
            // 
            this.ColumnAggregat.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.ColumnAggregat, "ColumnAggregat");
            this.ColumnAggregat.Name = "ColumnAggregat";
            // 
            // ColumnDefPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView1);
            this.Name = "ColumnDefPanel";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

			}

		#endregion

		private System.Windows.Forms.DataGridView dataGridView1;
		private BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn ColumnSpalte;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColumnCaption;
		private BriveVik.Common.Controls.DataGridView.UITypeDescriptorColumn ColumnAggregat;
		}
	}
