namespace BriveVik.Maps.Analysis.PropertyPages {
    partial class PageMapRbTableMatching {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageMapRbTableMatching));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.comboBoxTable = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.label1 = new System.Windows.Forms.Label();
            this.Karte = new System.Windows.Forms.GroupBox();
            this.comboBoxKarten = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.Karte.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = null;
            this.groupBox1.AccessibleName = null;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackgroundImage = null;
            this.groupBox1.Controls.Add(this.comboBoxTable);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Font = null;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // comboBoxTable
            // 
            this.comboBoxTable.AccessibleDescription = null;
            this.comboBoxTable.AccessibleName = null;
            resources.ApplyResources(this.comboBoxTable, "comboBoxTable");
            this.comboBoxTable.BackgroundImage = null;
            this.comboBoxTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTable.Font = null;
            this.comboBoxTable.FormattingEnabled = true;
            this.comboBoxTable.Name = "comboBoxTable";
            this.comboBoxTable.SelectedIndexChanged += new System.EventHandler(this.comboBoxTable_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Font = null;
            this.label1.Name = "label1";
            // 
            // Karte
            // 
            this.Karte.AccessibleDescription = null;
            this.Karte.AccessibleName = null;
            resources.ApplyResources(this.Karte, "Karte");
            this.Karte.BackgroundImage = null;
            this.Karte.Controls.Add(this.comboBoxKarten);
            this.Karte.Controls.Add(this.label4);
            this.Karte.Font = null;
            this.Karte.Name = "Karte";
            this.Karte.TabStop = false;
            // 
            // comboBoxKarten
            // 
            this.comboBoxKarten.AccessibleDescription = null;
            this.comboBoxKarten.AccessibleName = null;
            resources.ApplyResources(this.comboBoxKarten, "comboBoxKarten");
            this.comboBoxKarten.BackgroundImage = null;
            this.comboBoxKarten.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxKarten.Font = null;
            this.comboBoxKarten.FormattingEnabled = true;
            this.comboBoxKarten.Name = "comboBoxKarten";
            this.comboBoxKarten.SelectedIndexChanged += new System.EventHandler(this.comboBoxKarten_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AccessibleDescription = null;
            this.label4.AccessibleName = null;
            resources.ApplyResources(this.label4, "label4");
            this.label4.Font = null;
            this.label4.Name = "label4";
            // 
            // PageMapRbTableMatching
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.Karte);
            this.Controls.Add(this.groupBox1);
            this.Font = null;
            this.MinimumSize = new System.Drawing.Size(440, 375);
            this.Name = "PageMapRbTableMatching";
            this.Load += new System.EventHandler(this.Datenherkunft_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.Karte.ResumeLayout(false);
            this.Karte.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private BriveVik.Common.Controls.Boxes.ComboBoxPlus comboBoxTable;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox Karte;
        private BriveVik.Common.Controls.Boxes.ComboBoxPlus comboBoxKarten;
        private System.Windows.Forms.Label label4;
    }
}
