namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration.Editors
{
    partial class TableElementEditor
    {
        private System.ComponentModel.IContainer components = null;

        private Common.Controls.Toolstrips.DefaultSizeToolStrip toolStrip1;
        private System.Windows.Forms.Panel panel1;
        protected Common.Controls.Textfields.TextBoxBausteinContextMenu textBoxBausteinContextMenu1;
        private Controls.DataGridViewWithClip dataGridView1;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextElementEditor));
            this.textBoxBausteinContextMenu1 = new BriveVik.Common.Controls.Textfields.TextBoxBausteinContextMenu(this.components);
            this.toolStrip1 = new BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip();
            this.panel1 = new System.Windows.Forms.Panel();
            this.dataGridView1 = new BriveVik.WindowlessComponents.Special.Predefined.Decoration.Editors.Controls.DataGridViewWithClip();
            this.toolStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxBausteinContextMenu1
            // 
            this.textBoxBausteinContextMenu1.Name = "textBoxBausteinContextMenu1";
            this.textBoxBausteinContextMenu1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            resources.ApplyResources(this.textBoxBausteinContextMenu1, "textBoxBausteinContextMenu1");
            // 
            // toolStrip1
            // 
            this.toolStrip1.CanOverflow = false;
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.dataGridView1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // dataGridView1
            // 
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.Name = "dataGridView1";
            // 
            // TextElementEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.panel1);
            this.Name = "TextElementEditor";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
