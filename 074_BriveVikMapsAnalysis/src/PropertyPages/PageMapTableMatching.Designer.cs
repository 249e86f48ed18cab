namespace BriveVik.Maps.Analysis.PropertyPages {
    partial class PageMapTableMatching {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageMapTableMatching));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.comboBoxKey = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBoxTable = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.label1 = new System.Windows.Forms.Label();
            this.Karte = new System.Windows.Forms.GroupBox();
            this.comboBoxKarten = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.matchStatistik1 = new BriveVik.Maps.Analysis.Common.UI.FilteredMatchStatistik();
            this.groupBox1.SuspendLayout();
            this.Karte.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = null;
            this.groupBox1.AccessibleName = null;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackgroundImage = null;
            this.groupBox1.Controls.Add(this.comboBoxKey);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.comboBoxTable);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Font = null;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // comboBoxKey
            // 
            this.comboBoxKey.AccessibleDescription = null;
            this.comboBoxKey.AccessibleName = null;
            resources.ApplyResources(this.comboBoxKey, "comboBoxKey");
            this.comboBoxKey.BackgroundImage = null;
            this.comboBoxKey.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxKey.Font = null;
            this.comboBoxKey.FormattingEnabled = true;
            this.comboBoxKey.Name = "comboBoxKey";
            this.comboBoxKey.SelectedIndexChanged += new System.EventHandler(this.comboBoxKey_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AccessibleDescription = null;
            this.label2.AccessibleName = null;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Font = null;
            this.label2.Name = "label2";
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
            // groupBox2
            // 
            this.groupBox2.AccessibleDescription = null;
            this.groupBox2.AccessibleName = null;
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.BackgroundImage = null;
            this.groupBox2.Controls.Add(this.button2);
            this.groupBox2.Controls.Add(this.button1);
            this.groupBox2.Controls.Add(this.matchStatistik1);
            this.groupBox2.Font = null;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // button2
            // 
            this.button2.AccessibleDescription = null;
            this.button2.AccessibleName = null;
            resources.ApplyResources(this.button2, "button2");
            this.button2.BackgroundImage = null;
            this.button2.Font = null;
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.AccessibleDescription = null;
            this.button1.AccessibleName = null;
            resources.ApplyResources(this.button1, "button1");
            this.button1.BackgroundImage = null;
            this.button1.Font = null;
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // matchStatistik1
            // 
            this.matchStatistik1.AccessibleDescription = null;
            this.matchStatistik1.AccessibleName = null;
            resources.ApplyResources(this.matchStatistik1, "matchStatistik1");
            this.matchStatistik1.BackgroundImage = null;
            this.matchStatistik1.Font = null;
            this.matchStatistik1.Name = "matchStatistik1";
            this.matchStatistik1.QuickTest = false;
            this.matchStatistik1.TargetKeyColumnName = null;
            this.matchStatistik1.ThreadedCalculation = false;
            this.matchStatistik1.VisibleAreasOnly = false;
            this.matchStatistik1.VisualMode = false;
            // 
            // PageMapTableMatching
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.Karte);
            this.Controls.Add(this.groupBox1);
            this.Font = null;
            this.MinimumSize = new System.Drawing.Size(440, 375);
            this.Name = "PageMapTableMatching";
            this.Load += new System.EventHandler(this.Datenherkunft_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.Karte.ResumeLayout(false);
            this.Karte.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private BriveVik.Common.Controls.Boxes.ComboBoxPlus comboBoxKey;
        private System.Windows.Forms.Label label2;
        private BriveVik.Common.Controls.Boxes.ComboBoxPlus comboBoxTable;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox Karte;
        private BriveVik.Common.Controls.Boxes.ComboBoxPlus comboBoxKarten;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private BriveVik.Maps.Analysis.Common.UI.FilteredMatchStatistik matchStatistik1;
    }
}
