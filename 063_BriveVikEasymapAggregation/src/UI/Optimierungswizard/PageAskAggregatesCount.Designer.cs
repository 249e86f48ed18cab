namespace BriveVik.Easymap.Aggregation.UI.Optimierungswizard {
    partial class PageAskAggregatesCount {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageAskAggregatesCount));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.richTextBox1 = new BriveVik.Common.Controls.Textfields.FormattableRtfLabel();
            this.dgvAnzahlAggregate = new System.Windows.Forms.Lt.AutoScaleDataGridView();
            this.ColVorher = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColAnzahlAggregate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColVollGesperrt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColFreigegebenVorher = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColFreigegebenNachher = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColEbene = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColZiel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panelHinweis = new BriveVik.Common.Controls.Textfields.HintPanel();
            this.locTextJe_X_Y = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.locTextA_ja_X = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.locTextTooltipAnzahlAktuell = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.locTextAnzahlNeue = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.locTextNameDerEbene = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.locTextZiel = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.locTextErrorAnzahl = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.locTextErrAnzahlGesperrteNichtUnterschreiten = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.locTextErrKeineZahl = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dgvAnzahlAggregate)).BeginInit();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = System.Drawing.SystemColors.Control;
            this.richTextBox1.ConvertSimpleHtmlTags = true;
            resources.ApplyResources(this.richTextBox1, "richTextBox1");
            this.richTextBox1.Name = "richTextBox1";
            // 
            // dgvAnzahlAggregate
            // 
            this.dgvAnzahlAggregate.AllowUserToAddRows = false;
            this.dgvAnzahlAggregate.AllowUserToDeleteRows = false;
            this.dgvAnzahlAggregate.AllowUserToResizeRows = false;
            this.dgvAnzahlAggregate.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvAnzahlAggregate.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvAnzahlAggregate.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColVorher,
            this.ColAnzahlAggregate,
            this.ColVollGesperrt,
            this.ColFreigegebenVorher,
            this.ColFreigegebenNachher,
            this.ColEbene,
            this.ColZiel});
            resources.ApplyResources(this.dgvAnzahlAggregate, "dgvAnzahlAggregate");
            this.dgvAnzahlAggregate.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvAnzahlAggregate.MultiSelect = false;
            this.dgvAnzahlAggregate.Name = "dgvAnzahlAggregate";
            this.dgvAnzahlAggregate.RowHeadersVisible = false;
            this.dgvAnzahlAggregate.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvAnzahlAggregate_CellFormatting);
            this.dgvAnzahlAggregate.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgvAnzahlAggregate_CellPainting);
            this.dgvAnzahlAggregate.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(this.dgvAnzahlAggregate_CellToolTipTextNeeded);
            this.dgvAnzahlAggregate.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgvAnzahlAggregate_CellValidating);
            this.dgvAnzahlAggregate.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvAnzahlAggregate_CellValueChanged);
            // 
            // ColVorher
            // 
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            this.ColVorher.DefaultCellStyle = dataGridViewCellStyle1;
            this.ColVorher.FillWeight = 1F;
            resources.ApplyResources(this.ColVorher, "ColVorher");
            this.ColVorher.Name = "ColVorher";
            this.ColVorher.ReadOnly = true;
            // 
            // ColAnzahlAggregate
            // 
            this.ColAnzahlAggregate.FillWeight = 1F;
            resources.ApplyResources(this.ColAnzahlAggregate, "ColAnzahlAggregate");
            this.ColAnzahlAggregate.MaxInputLength = 5000;
            this.ColAnzahlAggregate.Name = "ColAnzahlAggregate";
            // 
            // ColVollGesperrt
            // 
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            this.ColVollGesperrt.DefaultCellStyle = dataGridViewCellStyle2;
            this.ColVollGesperrt.FillWeight = 1F;
            resources.ApplyResources(this.ColVollGesperrt, "ColVollGesperrt");
            this.ColVollGesperrt.Name = "ColVollGesperrt";
            this.ColVollGesperrt.ReadOnly = true;
            // 
            // ColFreigegebenVorher
            // 
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            this.ColFreigegebenVorher.DefaultCellStyle = dataGridViewCellStyle3;
            this.ColFreigegebenVorher.FillWeight = 1F;
            resources.ApplyResources(this.ColFreigegebenVorher, "ColFreigegebenVorher");
            this.ColFreigegebenVorher.Name = "ColFreigegebenVorher";
            this.ColFreigegebenVorher.ReadOnly = true;
            // 
            // ColFreigegebenNachher
            // 
            this.ColFreigegebenNachher.FillWeight = 1F;
            resources.ApplyResources(this.ColFreigegebenNachher, "ColFreigegebenNachher");
            this.ColFreigegebenNachher.MaxInputLength = 5000;
            this.ColFreigegebenNachher.Name = "ColFreigegebenNachher";
            // 
            // ColEbene
            // 
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            this.ColEbene.DefaultCellStyle = dataGridViewCellStyle4;
            this.ColEbene.FillWeight = 3F;
            resources.ApplyResources(this.ColEbene, "ColEbene");
            this.ColEbene.Name = "ColEbene";
            this.ColEbene.ReadOnly = true;
            // 
            // ColZiel
            // 
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Control;
            this.ColZiel.DefaultCellStyle = dataGridViewCellStyle5;
            this.ColZiel.FillWeight = 3F;
            resources.ApplyResources(this.ColZiel, "ColZiel");
            this.ColZiel.Name = "ColZiel";
            this.ColZiel.ReadOnly = true;
            // 
            // panelHinweis
            // 
            this.panelHinweis.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.panelHinweis.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panelHinweis, "panelHinweis");
            this.panelHinweis.Name = "panelHinweis";
            // 
            // locTextJe_X_Y
            // 
            resources.ApplyResources(this.locTextJe_X_Y, "locTextJe_X_Y");
            // 
            // locTextA_ja_X
            // 
            resources.ApplyResources(this.locTextA_ja_X, "locTextA_ja_X");
            // 
            // locTextTooltipAnzahlAktuell
            // 
            resources.ApplyResources(this.locTextTooltipAnzahlAktuell, "locTextTooltipAnzahlAktuell");
            // 
            // locTextAnzahlNeue
            // 
            resources.ApplyResources(this.locTextAnzahlNeue, "locTextAnzahlNeue");
            // 
            // locTextNameDerEbene
            // 
            resources.ApplyResources(this.locTextNameDerEbene, "locTextNameDerEbene");
            // 
            // locTextZiel
            // 
            resources.ApplyResources(this.locTextZiel, "locTextZiel");
            // 
            // locTextErrorAnzahl
            // 
            resources.ApplyResources(this.locTextErrorAnzahl, "locTextErrorAnzahl");
            // 
            // locTextErrAnzahlGesperrteNichtUnterschreiten
            // 
            resources.ApplyResources(this.locTextErrAnzahlGesperrteNichtUnterschreiten, "locTextErrAnzahlGesperrteNichtUnterschreiten");
            // 
            // locTextErrKeineZahl
            // 
            resources.ApplyResources(this.locTextErrKeineZahl, "locTextErrKeineZahl");
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvAnzahlAggregate);
            this.Controls.Add(this.panelHinweis);
            this.Controls.Add(this.richTextBox1);
            this.LtHelpProviderEntry = "OptPageAskAggregatesCount";
            this.Name = "PageAskAggregatesCount";
            this.ValidatingPage += new System.ComponentModel.CancelEventHandler(this.PageAskAggregatesCount_ValidatingPage);
            ((System.ComponentModel.ISupportInitialize)(this.dgvAnzahlAggregate)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Common.Controls.Textfields.FormattableRtfLabel richTextBox1;
        private System.Windows.Forms.Lt.AutoScaleDataGridView dgvAnzahlAggregate;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColVorher;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColAnzahlAggregate;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColVollGesperrt;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColFreigegebenVorher;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColFreigegebenNachher;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColEbene;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColZiel;
        private Common.Controls.Textfields.HintPanel panelHinweis;
        private Common.Controls.Localization.LocalizedText locTextJe_X_Y;
        private Common.Controls.Localization.LocalizedText locTextA_ja_X;
        private Common.Controls.Localization.LocalizedText locTextTooltipAnzahlAktuell;
        private Common.Controls.Localization.LocalizedText locTextAnzahlNeue;
        private Common.Controls.Localization.LocalizedText locTextNameDerEbene;
        private Common.Controls.Localization.LocalizedText locTextZiel;
        private Common.Controls.Localization.LocalizedText locTextErrorAnzahl;
        private Common.Controls.Localization.LocalizedText locTextErrAnzahlGesperrteNichtUnterschreiten;
        private Common.Controls.Localization.LocalizedText locTextErrKeineZahl;
    }
}
