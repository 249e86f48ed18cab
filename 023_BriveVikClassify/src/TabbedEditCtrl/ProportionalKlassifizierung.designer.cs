namespace BriveVik.Classify.TabbedEditCtrl
{
    partial class ProportionalKlassifizierung
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private BriveVik.Common.Controls.Textfields.ConvertingTextBox tbMax;
        private System.Windows.Forms.Label labelMitte;
        private System.Windows.Forms.Label labelMax;
        private System.Windows.Forms.Label labelMin;
        private BriveVik.Common.Controls.Textfields.ConvertingTextBox tbAvg;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton rbWurzel;
        private System.Windows.Forms.RadioButton rbLinear;
        private System.Windows.Forms.Label labelPropFaktor;
        private BriveVik.Common.Controls.Textfields.EditCommit tbProp;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label label4;
        private BriveVik.Common.Controls.Textfields.ConvertingTextBox tbMin;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextEntspricht;
        private System.Windows.Forms.GroupBox groupBoxDatenaenderungen;
        private BriveVik.Common.Controls.Boxes.TypeConverterComboBox cbGroessenanpassung;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProportionalKlassifizierung));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.labelMin = new System.Windows.Forms.Label();
            this.tbMin = new BriveVik.Common.Controls.Textfields.ConvertingTextBox();
            this.labelMitte = new System.Windows.Forms.Label();
            this.tbAvg = new BriveVik.Common.Controls.Textfields.ConvertingTextBox();
            this.labelMax = new System.Windows.Forms.Label();
            this.tbMax = new BriveVik.Common.Controls.Textfields.ConvertingTextBox();
            this.labelPropFaktor = new System.Windows.Forms.Label();
            this.tbProp = new BriveVik.Common.Controls.Textfields.EditCommit();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.rbWurzel = new System.Windows.Forms.RadioButton();
            this.rbLinear = new System.Windows.Forms.RadioButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBoxDatenaenderungen = new System.Windows.Forms.GroupBox();
            this.cbGroessenanpassung = new BriveVik.Common.Controls.Boxes.TypeConverterComboBox();
            this.localizedTextEntspricht = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBoxDatenaenderungen.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.labelMin, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tbMin, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelMitte, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tbAvg, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelMax, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.tbMax, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.labelPropFaktor, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.tbProp, 1, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // labelMin
            // 
            resources.ApplyResources(this.labelMin, "labelMin");
            this.labelMin.Name = "labelMin";
            // 
            // tbMin
            // 
            resources.ApplyResources(this.tbMin, "tbMin");
            this.tbMin.FireCommitEventAtTextPropertyChange = false;
            this.tbMin.FireCommitOnLeave = true;
            this.tbMin.InputFormat = BriveVik.Common.Controls.Textfields.EditCommitFormat.typecast;
            this.tbMin.Name = "tbMin";
            this.tbMin.TypeConverter = null;
            this.tbMin.Value = null;
            this.tbMin.ValueChanged += new System.EventHandler(this.tbMin_ValueChanged);
            // 
            // labelMitte
            // 
            resources.ApplyResources(this.labelMitte, "labelMitte");
            this.labelMitte.Name = "labelMitte";
            // 
            // tbAvg
            // 
            resources.ApplyResources(this.tbAvg, "tbAvg");
            this.tbAvg.FireCommitEventAtTextPropertyChange = false;
            this.tbAvg.FireCommitOnLeave = true;
            this.tbAvg.InputFormat = BriveVik.Common.Controls.Textfields.EditCommitFormat.typecast;
            this.tbAvg.Name = "tbAvg";
            this.tbAvg.TypeConverter = null;
            this.tbAvg.Value = null;
            this.tbAvg.ValueChanged += new System.EventHandler(this.tbAvg_ValueChanged);
            // 
            // labelMax
            // 
            resources.ApplyResources(this.labelMax, "labelMax");
            this.labelMax.Name = "labelMax";
            // 
            // tbMax
            // 
            resources.ApplyResources(this.tbMax, "tbMax");
            this.tbMax.FireCommitEventAtTextPropertyChange = false;
            this.tbMax.FireCommitOnLeave = true;
            this.tbMax.InputFormat = BriveVik.Common.Controls.Textfields.EditCommitFormat.typecast;
            this.tbMax.Name = "tbMax";
            this.tbMax.TypeConverter = null;
            this.tbMax.Value = null;
            this.tbMax.ValueChanged += new System.EventHandler(this.tbMax_ValueChanged);
            // 
            // labelPropFaktor
            // 
            resources.ApplyResources(this.labelPropFaktor, "labelPropFaktor");
            this.labelPropFaktor.Name = "labelPropFaktor";
            // 
            // tbProp
            // 
            resources.ApplyResources(this.tbProp, "tbProp");
            this.tbProp.FireCommitEventAtTextPropertyChange = false;
            this.tbProp.FireCommitOnLeave = true;
            this.tbProp.InputFormat = BriveVik.Common.Controls.Textfields.EditCommitFormat.typecast;
            this.tbProp.Name = "tbProp";
            this.tbProp.CommitChange += new System.EventHandler(this.tbProp_CommitChange);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.pictureBox2);
            this.groupBox2.Controls.Add(this.pictureBox1);
            this.groupBox2.Controls.Add(this.rbWurzel);
            this.groupBox2.Controls.Add(this.rbLinear);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::BriveVik.Classify.Properties.Resources.quadratisch;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::BriveVik.Classify.Properties.Resources.linear;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // rbWurzel
            // 
            resources.ApplyResources(this.rbWurzel, "rbWurzel");
            this.rbWurzel.Name = "rbWurzel";
            this.rbWurzel.TabStop = true;
            this.toolTip1.SetToolTip(this.rbWurzel, resources.GetString("rbWurzel.ToolTip"));
            this.rbWurzel.UseVisualStyleBackColor = true;
            this.rbWurzel.CheckedChanged += new System.EventHandler(this.SizingModelChanged);
            // 
            // rbLinear
            // 
            resources.ApplyResources(this.rbLinear, "rbLinear");
            this.rbLinear.Name = "rbLinear";
            this.rbLinear.TabStop = true;
            this.toolTip1.SetToolTip(this.rbLinear, resources.GetString("rbLinear.ToolTip"));
            this.rbLinear.UseVisualStyleBackColor = true;
            this.rbLinear.CheckedChanged += new System.EventHandler(this.SizingModelChanged);
            // 
            // groupBoxDatenaenderungen
            // 
            resources.ApplyResources(this.groupBoxDatenaenderungen, "groupBoxDatenaenderungen");
            this.groupBoxDatenaenderungen.Controls.Add(this.cbGroessenanpassung);
            this.groupBoxDatenaenderungen.Name = "groupBoxDatenaenderungen";
            this.groupBoxDatenaenderungen.TabStop = false;
            // 
            // cbGroessenanpassung
            // 
            resources.ApplyResources(this.cbGroessenanpassung, "cbGroessenanpassung");
            this.cbGroessenanpassung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbGroessenanpassung.FormattingEnabled = true;
            this.cbGroessenanpassung.Name = "cbGroessenanpassung";
            this.cbGroessenanpassung.SelectedIndexChanged += new System.EventHandler(this.cbGroessenanpassung_SelectedIndexChanged);
            // 
            // localizedTextEntspricht
            // 
            resources.ApplyResources(this.localizedTextEntspricht, "localizedTextEntspricht");
            // 
            // ProportionalKlassifizierung
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxDatenaenderungen);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "ProportionalKlassifizierung";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBoxDatenaenderungen.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        #endregion
    }
}
