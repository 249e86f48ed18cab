namespace BriveVik.Data.Matching {
    partial class MatchStatistik {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MatchStatistik));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.dataGridViewContextMenuStrip1 = new BriveVik.Common.Controls.DataGridView.DataGridViewContextMenu(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.ampel1 = new BriveVik.Data.Matching.Ampel();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.timerCalcMatch = new System.Windows.Forms.Timer(this.components);
            this.localizedTextGebiete = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextDatensaetze = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.ColumnTyp = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnGematcht = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnMismatches = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSumme = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeColumns = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnTyp,
            this.ColumnGematcht,
            this.ColumnMismatches,
            this.ColumnSumme});
            this.dataGridView1.ContextMenuStrip = this.dataGridViewContextMenuStrip1;
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            // 
            // dataGridViewContextMenuStrip1
            // 
            this.dataGridViewContextMenuStrip1.Name = "dataGridViewContextMenuStrip1";
            this.dataGridViewContextMenuStrip1.ShowCutPaste = true;
            resources.ApplyResources(this.dataGridViewContextMenuStrip1, "dataGridViewContextMenuStrip1");
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.ampel1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // ampel1
            // 
            resources.ApplyResources(this.ampel1, "ampel1");
            this.ampel1.Name = "ampel1";
            this.ampel1.Wert = 0;
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            // 
            // timerCalcMatch
            // 
            this.timerCalcMatch.Tick += new System.EventHandler(this.timerCalcMatch_Tick);
            // 
            // localizedTextGebiete
            // 
            resources.ApplyResources(this.localizedTextGebiete, "localizedTextGebiete");
            // 
            // localizedTextDatensaetze
            // 
            resources.ApplyResources(this.localizedTextDatensaetze, "localizedTextDatensaetze");
            // 
            // ColumnTyp
            // 
            resources.ApplyResources(this.ColumnTyp, "ColumnTyp");
            this.ColumnTyp.Name = "ColumnTyp";
            this.ColumnTyp.ReadOnly = true;
            // 
            // ColumnGematcht
            // 
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.ColumnGematcht.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.ColumnGematcht, "ColumnGematcht");
            this.ColumnGematcht.Name = "ColumnGematcht";
            this.ColumnGematcht.ReadOnly = true;
            // 
            // ColumnMismatches
            // 
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.ColumnMismatches.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.ColumnMismatches, "ColumnMismatches");
            this.ColumnMismatches.Name = "ColumnMismatches";
            this.ColumnMismatches.ReadOnly = true;
            // 
            // ColumnSumme
            // 
            resources.ApplyResources(this.ColumnSumme, "ColumnSumme");
            this.ColumnSumme.Name = "ColumnSumme";
            this.ColumnSumme.ReadOnly = true;
            // 
            // MatchStatistik
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.panel1);
            this.Name = "MatchStatistik";
            this.Load += new System.EventHandler(this.MatchStatistik_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.MatchStatistik_Paint);
            this.Resize += new System.EventHandler(this.MatchStatistik_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        protected BriveVik.Data.Matching.Ampel ampel1;
        protected System.Windows.Forms.Panel panel1;
        protected System.Windows.Forms.ProgressBar progressBar1;
        protected System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Timer timerCalcMatch;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextGebiete;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextDatensaetze;
        private BriveVik.Common.Controls.DataGridView.DataGridViewContextMenu dataGridViewContextMenuStrip1;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnTyp;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGematcht;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnMismatches;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSumme;
    }
}
