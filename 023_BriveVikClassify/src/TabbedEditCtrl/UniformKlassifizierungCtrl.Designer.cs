namespace BriveVik.Classify.TabbedEditCtrl
{
    partial class UniformKlassifizierungCtrl
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UniformKlassifizierungCtrl));
            this.label1 = new System.Windows.Forms.Label();
            this.panelEditNonText = new System.Windows.Forms.Panel();
            this.btnEdit = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.textboxSize = new BriveVik.Common.Controls.Textfields.ConvertingTextBox();
            this.colorChooser = new BriveVik.Common.Controls.TypeEditors.Controls.BrushPickerCombo();
            this.panelFlowBreakDummy = new System.Windows.Forms.Panel();
            this.panelAbstandshalter = new System.Windows.Forms.Panel();
            this.cbIncludeRestklasse = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelBezeichnung = new System.Windows.Forms.Label();
            this.textBoxKlassenbezeichnung = new System.Windows.Forms.TextBox();
            this.designhinweis1 = new System.Windows.Forms.Label();
            this.localizedTextStartAuswaehlen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextDefaultProperty = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // panelEditNonText
            // 
            resources.ApplyResources(this.panelEditNonText, "panelEditNonText");
            this.panelEditNonText.BackColor = System.Drawing.Color.White;
            this.panelEditNonText.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelEditNonText.Name = "panelEditNonText";
            this.panelEditNonText.Click += new System.EventHandler(this.panelEditNonText_Click);
            this.panelEditNonText.Paint += new System.Windows.Forms.PaintEventHandler(this.panelEditNonText_Paint);
            // 
            // btnEdit
            // 
            resources.ApplyResources(this.btnEdit, "btnEdit");
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.label1);
            this.flowLayoutPanel1.Controls.Add(this.textboxSize);
            this.flowLayoutPanel1.Controls.Add(this.panelEditNonText);
            this.flowLayoutPanel1.Controls.Add(this.btnEdit);
            this.flowLayoutPanel1.Controls.Add(this.colorChooser);
            this.flowLayoutPanel1.Controls.Add(this.panelFlowBreakDummy);
            this.flowLayoutPanel1.Controls.Add(this.panelAbstandshalter);
            this.flowLayoutPanel1.Controls.Add(this.cbIncludeRestklasse);
            this.flowLayoutPanel1.Controls.Add(this.panel1);
            this.flowLayoutPanel1.Controls.Add(this.labelBezeichnung);
            this.flowLayoutPanel1.Controls.Add(this.textBoxKlassenbezeichnung);
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // textboxSize
            // 
            resources.ApplyResources(this.textboxSize, "textboxSize");
            this.textboxSize.FireCommitEventAtTextPropertyChange = false;
            this.textboxSize.FireCommitOnLeave = true;
            this.textboxSize.InputFormat = BriveVik.Common.Controls.Textfields.EditCommitFormat.Float;
            this.textboxSize.Name = "textboxSize";
            this.textboxSize.TypeConverter = null;
            this.textboxSize.Value = null;
            this.textboxSize.ValueChanged += new System.EventHandler(this.textSize_ValueChanged);
            // 
            // colorChooser
            // 
            resources.ApplyResources(this.colorChooser, "colorChooser");
            this.colorChooser.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.colorChooser.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.colorChooser.FormattingEnabled = true;
            this.colorChooser.Name = "colorChooser";
            this.colorChooser.BrushChanged += new System.EventHandler(this.colorChooser_BrushChanged);
            // 
            // panelFlowBreakDummy
            // 
            this.flowLayoutPanel1.SetFlowBreak(this.panelFlowBreakDummy, true);
            resources.ApplyResources(this.panelFlowBreakDummy, "panelFlowBreakDummy");
            this.panelFlowBreakDummy.Name = "panelFlowBreakDummy";
            // 
            // panelAbstandshalter
            // 
            this.flowLayoutPanel1.SetFlowBreak(this.panelAbstandshalter, true);
            resources.ApplyResources(this.panelAbstandshalter, "panelAbstandshalter");
            this.panelAbstandshalter.Name = "panelAbstandshalter";
            // 
            // cbIncludeRestklasse
            // 
            resources.ApplyResources(this.cbIncludeRestklasse, "cbIncludeRestklasse");
            this.flowLayoutPanel1.SetFlowBreak(this.cbIncludeRestklasse, true);
            this.cbIncludeRestklasse.Name = "cbIncludeRestklasse";
            this.cbIncludeRestklasse.UseVisualStyleBackColor = true;
            this.cbIncludeRestklasse.CheckedChanged += new System.EventHandler(this.cbIncludeRestklasse_CheckedChanged);
            // 
            // panel1
            // 
            this.flowLayoutPanel1.SetFlowBreak(this.panel1, true);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // labelBezeichnung
            // 
            resources.ApplyResources(this.labelBezeichnung, "labelBezeichnung");
            this.labelBezeichnung.Name = "labelBezeichnung";
            // 
            // textBoxKlassenbezeichnung
            // 
            resources.ApplyResources(this.textBoxKlassenbezeichnung, "textBoxKlassenbezeichnung");
            this.textBoxKlassenbezeichnung.Name = "textBoxKlassenbezeichnung";
            this.toolTip1.SetToolTip(this.textBoxKlassenbezeichnung, resources.GetString("textBoxKlassenbezeichnung.ToolTip"));
            this.textBoxKlassenbezeichnung.TextChanged += new System.EventHandler(this.textBoxKlassenbezeichnung_TextChanged);
            // 
            // designhinweis1
            // 
            this.designhinweis1.BackColor = System.Drawing.Color.Yellow;
            this.designhinweis1.ForeColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.designhinweis1, "designhinweis1");
            this.designhinweis1.Name = "designhinweis1";
            // 
            // localizedTextStartAuswaehlen
            // 
            resources.ApplyResources(this.localizedTextStartAuswaehlen, "localizedTextStartAuswaehlen");
            // 
            // localizedTextDefaultProperty
            // 
            resources.ApplyResources(this.localizedTextDefaultProperty, "localizedTextDefaultProperty");
            // 
            // UniformKlassifizierungCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.designhinweis1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "UniformKlassifizierungCtrl";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private BriveVik.Common.Controls.Textfields.ConvertingTextBox textboxSize;
        private System.Windows.Forms.Panel panelEditNonText;
        private System.Windows.Forms.Button btnEdit;
        private BriveVik.Common.Controls.TypeEditors.Controls.BrushPickerCombo colorChooser;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextStartAuswaehlen;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Label designhinweis1;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextDefaultProperty;
        private System.Windows.Forms.Panel panelFlowBreakDummy;
        private System.Windows.Forms.CheckBox cbIncludeRestklasse;
        private System.Windows.Forms.Panel panelAbstandshalter;
        private System.Windows.Forms.Label labelBezeichnung;
        private System.Windows.Forms.TextBox textBoxKlassenbezeichnung;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel panel1;
    }
}
