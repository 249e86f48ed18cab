namespace BriveVik.Easymap.Aggregation.UI.Optimierungswizard
{
    partial class PageAskDroppedDistricts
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageAskDroppedDistricts));
            this.labelUeberschrift = new BriveVik.Common.Controls.Textfields.FormattableLabel();
            this.dgvSelektierteDistrikte = new System.Windows.Forms.Lt.AutoScaleDataGridView();
            this.ColSelektiert = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColFarbe = new BriveVik.Common.Controls.DataGridView.BrushColumn();
            this.ColKey = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Sperrung = new BriveVik.Common.Controls.DataGridView.TypeEditorColumn();
            this.ColName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnMarkAll = new System.Windows.Forms.Button();
            this.btnMarkNone = new System.Windows.Forms.Button();
            this.labelStatistikDerAuswahl = new BriveVik.Common.Controls.Textfields.FormattableLabel();
            this.locTextKannManNichtAbwaehlen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.locTextErrKeineDatenAbrufbar = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.locTextErrHatBestandsschutz = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.locTextErrZuordnungNichtAenderbar = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.locTextErrEsGibtEineGesperrteZuordnung = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.buttonAutomatisch = new System.Windows.Forms.Button();
            this.locTextErrFlaechenschutzproblem = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dgvSelektierteDistrikte)).BeginInit();
            this.SuspendLayout();
            // 
            // labelUeberschrift
            // 
            resources.ApplyResources(this.labelUeberschrift, "labelUeberschrift");
            this.labelUeberschrift.Name = "labelUeberschrift";
            // 
            // dgvSelektierteDistrikte
            // 
            this.dgvSelektierteDistrikte.AllowUserToAddRows = false;
            this.dgvSelektierteDistrikte.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.dgvSelektierteDistrikte, "dgvSelektierteDistrikte");
            this.dgvSelektierteDistrikte.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvSelektierteDistrikte.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvSelektierteDistrikte.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColSelektiert,
            this.ColFarbe,
            this.ColKey,
            this.Sperrung,
            this.ColName});
            this.dgvSelektierteDistrikte.Name = "dgvSelektierteDistrikte";
            this.dgvSelektierteDistrikte.RowHeadersVisible = false;
            this.dgvSelektierteDistrikte.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvSelektierteStandorte_CellValueChanged);
            this.dgvSelektierteDistrikte.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgvSelektierteDistrikte_CurrentCellDirtyStateChanged);
            // 
            // ColSelektiert
            // 
            this.ColSelektiert.FillWeight = 9.939086F;
            resources.ApplyResources(this.ColSelektiert, "ColSelektiert");
            this.ColSelektiert.Name = "ColSelektiert";
            // 
            // ColFarbe
            // 
            this.ColFarbe.FillWeight = 9.939086F;
            resources.ApplyResources(this.ColFarbe, "ColFarbe");
            this.ColFarbe.Name = "ColFarbe";
            this.ColFarbe.ReadOnly = true;
            this.ColFarbe.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // ColKey
            // 
            this.ColKey.FillWeight = 19.87817F;
            resources.ApplyResources(this.ColKey, "ColKey");
            this.ColKey.Name = "ColKey";
            this.ColKey.ReadOnly = true;
            // 
            // Sperrung
            // 
            this.Sperrung.EditorAttribute = null;
            this.Sperrung.FillWeight = 10.60914F;
            resources.ApplyResources(this.Sperrung, "Sperrung");
            this.Sperrung.Name = "Sperrung";
            // 
            // ColName
            // 
            this.ColName.FillWeight = 59.63452F;
            resources.ApplyResources(this.ColName, "ColName");
            this.ColName.Name = "ColName";
            this.ColName.ReadOnly = true;
            // 
            // btnMarkAll
            // 
            resources.ApplyResources(this.btnMarkAll, "btnMarkAll");
            this.btnMarkAll.Name = "btnMarkAll";
            this.btnMarkAll.UseVisualStyleBackColor = true;
            this.btnMarkAll.Click += new System.EventHandler(this.btnMarkAll_Click);
            // 
            // btnMarkNone
            // 
            resources.ApplyResources(this.btnMarkNone, "btnMarkNone");
            this.btnMarkNone.Name = "btnMarkNone";
            this.btnMarkNone.UseVisualStyleBackColor = true;
            this.btnMarkNone.Click += new System.EventHandler(this.btnMarkNone_Click);
            // 
            // labelStatistikDerAuswahl
            // 
            resources.ApplyResources(this.labelStatistikDerAuswahl, "labelStatistikDerAuswahl");
            this.labelStatistikDerAuswahl.Name = "labelStatistikDerAuswahl";
            // 
            // locTextKannManNichtAbwaehlen
            // 
            resources.ApplyResources(this.locTextKannManNichtAbwaehlen, "locTextKannManNichtAbwaehlen");
            // 
            // locTextErrKeineDatenAbrufbar
            // 
            resources.ApplyResources(this.locTextErrKeineDatenAbrufbar, "locTextErrKeineDatenAbrufbar");
            // 
            // locTextErrHatBestandsschutz
            // 
            resources.ApplyResources(this.locTextErrHatBestandsschutz, "locTextErrHatBestandsschutz");
            // 
            // locTextErrZuordnungNichtAenderbar
            // 
            resources.ApplyResources(this.locTextErrZuordnungNichtAenderbar, "locTextErrZuordnungNichtAenderbar");
            // 
            // locTextErrEsGibtEineGesperrteZuordnung
            // 
            resources.ApplyResources(this.locTextErrEsGibtEineGesperrteZuordnung, "locTextErrEsGibtEineGesperrteZuordnung");
            // 
            // buttonAutomatisch
            // 
            resources.ApplyResources(this.buttonAutomatisch, "buttonAutomatisch");
            this.buttonAutomatisch.Name = "buttonAutomatisch";
            this.buttonAutomatisch.UseVisualStyleBackColor = true;
            this.buttonAutomatisch.Click += new System.EventHandler(this.buttonAutomatisch_Click);
            // 
            // locTextErrFlaechenschutzproblem
            // 
            resources.ApplyResources(this.locTextErrFlaechenschutzproblem, "locTextErrFlaechenschutzproblem");
            // 
            // PageAskDroppedDistricts
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonAutomatisch);
            this.Controls.Add(this.labelStatistikDerAuswahl);
            this.Controls.Add(this.btnMarkNone);
            this.Controls.Add(this.btnMarkAll);
            this.Controls.Add(this.dgvSelektierteDistrikte);
            this.Controls.Add(this.labelUeberschrift);
            this.LtHelpProviderEntry = "OptPageAskDroppedDistricts";
            this.Name = "PageAskDroppedDistricts";
            ((System.ComponentModel.ISupportInitialize)(this.dgvSelektierteDistrikte)).EndInit();
            this.ResumeLayout(false);
        }

        private BriveVik.Common.Controls.Textfields.FormattableLabel labelUeberschrift;
        private System.Windows.Forms.Lt.AutoScaleDataGridView dgvSelektierteDistrikte;
        private System.Windows.Forms.Button btnMarkAll;
        private System.Windows.Forms.Button btnMarkNone;
        private BriveVik.Common.Controls.Textfields.FormattableLabel labelStatistikDerAuswahl;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColSelektiert;
        private BriveVik.Common.Controls.DataGridView.BrushColumn ColFarbe;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColKey;
        private BriveVik.Common.Controls.DataGridView.TypeEditorColumn Sperrung;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColName;
        private BriveVik.Common.Controls.Localization.LocalizedText locTextKannManNichtAbwaehlen;
        private BriveVik.Common.Controls.Localization.LocalizedText locTextErrKeineDatenAbrufbar;
        private BriveVik.Common.Controls.Localization.LocalizedText locTextErrHatBestandsschutz;
        private BriveVik.Common.Controls.Localization.LocalizedText locTextErrZuordnungNichtAenderbar;
        private BriveVik.Common.Controls.Localization.LocalizedText locTextErrEsGibtEineGesperrteZuordnung;
        private System.Windows.Forms.Button buttonAutomatisch;
        private BriveVik.Common.Controls.Localization.LocalizedText locTextErrFlaechenschutzproblem;
    }
}
