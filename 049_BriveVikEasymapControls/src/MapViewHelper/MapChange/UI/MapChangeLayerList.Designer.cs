namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange.UI
{
    partial class MapChangeLayerList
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
            System.Windows.Forms.DataGridViewCellStyle successCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.ColCheckChangeMap = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColLayerIcon = new System.Windows.Forms.DataGridViewImageColumn();
            this.ColSourceLayerPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColSourcePhysicalMap = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColDestinationPhysicalMap = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColSuccess = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColCheckChangeMap,
            this.ColLayerIcon,
            this.ColSourceLayerPath,
            this.ColSourcePhysicalMap,
            this.ColDestinationPhysicalMap,
            this.ColSuccess});
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.Size = new System.Drawing.Size(737, 333);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dataGridView1_CellPainting);
            this.dataGridView1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            this.dataGridView1.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridView1_CurrentCellDirtyStateChanged);
            // 
            // ColCheckChangeMap
            // 
            this.ColCheckChangeMap.FillWeight = 5F;
            this.ColCheckChangeMap.HeaderText = "";
            this.ColCheckChangeMap.Name = "ColCheckChangeMap";
            this.ColCheckChangeMap.ToolTipText = "Soll für diese Ebene die Kartengrundlage gewechselt werden?";
            // 
            // ColLayerIcon
            // 
            this.ColLayerIcon.FillWeight = 5F;
            this.ColLayerIcon.HeaderText = "";
            this.ColLayerIcon.Name = "ColLayerIcon";
            this.ColLayerIcon.ReadOnly = true;
            // 
            // ColSourceLayerPath
            // 
            this.ColSourceLayerPath.FillWeight = 30F;
            this.ColSourceLayerPath.HeaderText = "Ebene";
            this.ColSourceLayerPath.Name = "ColSourceLayerPath";
            this.ColSourceLayerPath.ReadOnly = true;
            // 
            // ColSourcePhysicalMap
            // 
            this.ColSourcePhysicalMap.FillWeight = 30F;
            this.ColSourcePhysicalMap.HeaderText = "Aktuelle Kartengrundlage";
            this.ColSourcePhysicalMap.Name = "ColSourcePhysicalMap";
            this.ColSourcePhysicalMap.ReadOnly = true;
            // 
            // ColDestinationPhysicalMap
            // 
            this.ColDestinationPhysicalMap.FillWeight = 30F;
            this.ColDestinationPhysicalMap.HeaderText = "Neue Kartengrundlage";
            this.ColDestinationPhysicalMap.Name = "ColDestinationPhysicalMap";
            this.ColDestinationPhysicalMap.ReadOnly = true;
            // 
            // ColSuccess
            // 
            successCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            successCellStyle.Font = new System.Drawing.Font("Segoe UI Symbol", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            successCellStyle.NullValue = "⏳";
            this.ColSuccess.DefaultCellStyle = successCellStyle;
            this.ColSuccess.FillWeight = 5F;
            this.ColSuccess.HeaderText = "";
            this.ColSuccess.Name = "ColSuccess";
            this.ColSuccess.ReadOnly = true;
            this.ColSuccess.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColSuccess.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColSuccess.ToolTipText = "Fortschritt und Meldung von Problemen";
            // 
            // MapChangeLayerList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Caption = "";
            this.Controls.Add(this.dataGridView1);
            this.Description = "Für die folgenden Ebenen wird die Kartengrundlage gewechselt. Sie können einzelne Ebenen davon ausnehmen.";
            this.Name = "MapChangeLayerList";
            this.Size = new System.Drawing.Size(737, 333);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColCheckChangeMap;
        private System.Windows.Forms.DataGridViewImageColumn ColLayerIcon;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColSourceLayerPath;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColSourcePhysicalMap;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColDestinationPhysicalMap;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColSuccess;
    }
}
