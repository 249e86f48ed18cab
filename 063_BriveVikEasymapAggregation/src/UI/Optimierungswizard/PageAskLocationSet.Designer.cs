namespace BriveVik.Easymap.Aggregation.UI.Optimierungswizard
{
  partial class PageAskLocationSet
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageAskLocationSet));
      this.cbLocationSet = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.dgvSelektierteStandorte = new System.Windows.Forms.Lt.AutoScaleDataGridView();
      this.ColSelektiert = new System.Windows.Forms.DataGridViewCheckBoxColumn();
      this.ColFarbe = new BriveVik.Common.Controls.DataGridView.BrushColumn();
      this.ColKey = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ColName = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.btnMarkAll = new System.Windows.Forms.Button();
      this.btnMarkNone = new System.Windows.Forms.Button();
      this.locTextFmt_X_StandorteAuswaehlen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
      this.locTextKeineStandorteInDieserEbene = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
      this.locTextMsgBitteEinenAuswaehlen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
      this.labelStatistikDerAuswahl = new BriveVik.Common.Controls.Textfields.FormattableLabel();
      ((System.ComponentModel.ISupportInitialize)(this.dgvSelektierteStandorte)).BeginInit();
      this.SuspendLayout();
      // 
      // cbLocationSet
      // 
      resources.ApplyResources(this.cbLocationSet, "cbLocationSet");
      this.cbLocationSet.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
      this.cbLocationSet.Name = "cbLocationSet";
      this.cbLocationSet.SelectedItemChanged += new System.EventHandler(this.cbLocationSet_SelectedIndexChanged);
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // dgvSelektierteStandorte
      // 
      this.dgvSelektierteStandorte.AllowUserToAddRows = false;
      this.dgvSelektierteStandorte.AllowUserToDeleteRows = false;
      resources.ApplyResources(this.dgvSelektierteStandorte, "dgvSelektierteStandorte");
      this.dgvSelektierteStandorte.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
      this.dgvSelektierteStandorte.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
      this.dgvSelektierteStandorte.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColSelektiert,
            this.ColFarbe,
            this.ColKey,
            this.ColName});
      this.dgvSelektierteStandorte.Name = "dgvSelektierteStandorte";
      this.dgvSelektierteStandorte.RowHeadersVisible = false;
      this.dgvSelektierteStandorte.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvSelektierteStandorte_CellValueChanged);
      this.dgvSelektierteStandorte.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgvSelektierteStandorte_CurrentCellDirtyStateChanged);
      // 
      // ColSelektiert
      // 
      this.ColSelektiert.FillWeight = 5F;
      resources.ApplyResources(this.ColSelektiert, "ColSelektiert");
      this.ColSelektiert.Name = "ColSelektiert";
      // 
      // ColFarbe
      // 
      this.ColFarbe.FillWeight = 10F;
      resources.ApplyResources(this.ColFarbe, "ColFarbe");
      this.ColFarbe.Name = "ColFarbe";
      this.ColFarbe.ReadOnly = true;
      this.ColFarbe.Resizable = System.Windows.Forms.DataGridViewTriState.True;
      // 
      // ColKey
      // 
      this.ColKey.FillWeight = 25F;
      resources.ApplyResources(this.ColKey, "ColKey");
      this.ColKey.Name = "ColKey";
      this.ColKey.ReadOnly = true;
      // 
      // ColName
      // 
      this.ColName.FillWeight = 60F;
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
      // locTextFmt_X_StandorteAuswaehlen
      // 
      resources.ApplyResources(this.locTextFmt_X_StandorteAuswaehlen, "locTextFmt_X_StandorteAuswaehlen");
      // 
      // locTextKeineStandorteInDieserEbene
      // 
      resources.ApplyResources(this.locTextKeineStandorteInDieserEbene, "locTextKeineStandorteInDieserEbene");
      // 
      // locTextMsgBitteEinenAuswaehlen
      // 
      resources.ApplyResources(this.locTextMsgBitteEinenAuswaehlen, "locTextMsgBitteEinenAuswaehlen");
      // 
      // labelStatistikDerAuswahl
      // 
      resources.ApplyResources(this.labelStatistikDerAuswahl, "labelStatistikDerAuswahl");
      this.labelStatistikDerAuswahl.Name = "labelStatistikDerAuswahl";
      // 
      // PageAskLocationSet
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.labelStatistikDerAuswahl);
      this.Controls.Add(this.btnMarkNone);
      this.Controls.Add(this.btnMarkAll);
      this.Controls.Add(this.dgvSelektierteStandorte);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.cbLocationSet);
      this.Name = "PageAskLocationSet";
      this.LtHelpProviderEntry = "OptPageAskLocationSet";
      ((System.ComponentModel.ISupportInitialize)(this.dgvSelektierteStandorte)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2 cbLocationSet;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Lt.AutoScaleDataGridView dgvSelektierteStandorte;
    private System.Windows.Forms.DataGridViewCheckBoxColumn ColSelektiert;
    private BriveVik.Common.Controls.DataGridView.BrushColumn ColFarbe;
    private System.Windows.Forms.DataGridViewTextBoxColumn ColKey;
    private System.Windows.Forms.DataGridViewTextBoxColumn ColName;
    private System.Windows.Forms.Button btnMarkAll;
    private System.Windows.Forms.Button btnMarkNone;
    private BriveVik.Common.Controls.Localization.LocalizedText locTextFmt_X_StandorteAuswaehlen;
    private BriveVik.Common.Controls.Localization.LocalizedText locTextKeineStandorteInDieserEbene;
    private BriveVik.Common.Controls.Localization.LocalizedText locTextMsgBitteEinenAuswaehlen;
    private BriveVik.Common.Controls.Textfields.FormattableLabel labelStatistikDerAuswahl;
  }
}
