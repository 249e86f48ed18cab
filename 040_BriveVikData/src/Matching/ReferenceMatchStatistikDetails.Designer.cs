using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Controls.Toolstrips;

namespace BriveVik.Data.Matching
{
    partial class ReferenceMatchStatistikDetails
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextBausteinnummer;
        private BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton tbtnFilterAlleRecords;
        private System.Windows.Forms.ToolStripButton tbtnFilterMatchedRecords;
        private System.Windows.Forms.Lt.AutoScaleDataGridView dataGridView1;
        private ReferenceMatchStatistik m_refMatchStatistik = new ReferenceMatchStatistik();
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextAnzahlZuordnungen;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextZugeordnetZu;
        private BriveVik.Common.Controls.DataGridView.DataGridViewContextMenu dataGridViewContextMenu1;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReferenceMatchStatistikDetails));
            this.toolStrip1 = new BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip();
            this.tbtnFilterAlleRecords = new System.Windows.Forms.ToolStripButton();
            this.tbtnFilterMatchedRecords = new System.Windows.Forms.ToolStripButton();
            this.dataGridView1 = new System.Windows.Forms.Lt.AutoScaleDataGridView();
            this.dataGridViewContextMenu1 = new BriveVik.Common.Controls.DataGridView.DataGridViewContextMenu(this.components);
            this.localizedTextBausteinnummer = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextAnzahlZuordnungen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextZugeordnetZu = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbtnFilterAlleRecords,
            this.tbtnFilterMatchedRecords});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // tbtnFilterAlleRecords
            // 
            this.tbtnFilterAlleRecords.CheckOnClick = true;
            this.tbtnFilterAlleRecords.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.tbtnFilterAlleRecords, "tbtnFilterAlleRecords");
            this.tbtnFilterAlleRecords.Name = "tbtnFilterAlleRecords";
            this.tbtnFilterAlleRecords.Click += new System.EventHandler(this.tbtnFilterAlleRecords_Click);
            // 
            // tbtnFilterMatchedRecords
            // 
            this.tbtnFilterMatchedRecords.Checked = true;
            this.tbtnFilterMatchedRecords.CheckOnClick = true;
            this.tbtnFilterMatchedRecords.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tbtnFilterMatchedRecords.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.tbtnFilterMatchedRecords, "tbtnFilterMatchedRecords");
            this.tbtnFilterMatchedRecords.Name = "tbtnFilterMatchedRecords";
            this.tbtnFilterMatchedRecords.Click += new System.EventHandler(this.tbtnFilterMatchedRecords_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.AutoScaleRows = true;
            this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridView1.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView1.ContextMenuStrip = this.dataGridViewContextMenu1;
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            // 
            // dataGridViewContextMenu1
            // 
            this.dataGridViewContextMenu1.Name = "dataGridViewContextMenu1";
            this.dataGridViewContextMenu1.ShowCutPaste = false;
            // 
            // localizedTextBausteinnummer
            // 
            resources.ApplyResources(this.localizedTextBausteinnummer, "localizedTextBausteinnummer");
            // 
            // localizedTextAnzahlZuordnungen
            // 
            resources.ApplyResources(this.localizedTextAnzahlZuordnungen, "localizedTextAnzahlZuordnungen");
            // 
            // localizedTextZugeordnetZu
            // 
            resources.ApplyResources(this.localizedTextZugeordnetZu, "localizedTextZugeordnetZu");
            // 
            // ReferenceMatchStatistikDetails
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "ReferenceMatchStatistikDetails";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        
        #endregion
    }
}
