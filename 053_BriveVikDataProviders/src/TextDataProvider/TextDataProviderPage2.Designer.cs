using BriveVik.Common.Controls.Boxes;

namespace BriveVik.Data.Providers.TextDataProvider
{
  partial class TextDataProviderPage2
  {
    /// <summary> 
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.DataGridView gridPreview;
    private System.Windows.Forms.Label label1;
    private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbSeperator;
    private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbCharacterSet;
    private System.Windows.Forms.CheckBox chkUseColumnHeaders;
    private System.Windows.Forms.Label lblZeichensatz;
    private System.Windows.Forms.Label label3;
    protected BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbCultures;
    private System.Windows.Forms.NumericUpDown cntSkipRows;
    private System.Windows.Forms.Label label4;
    private BriveVik.Common.Controls.Localization.LocalizedText localizedTextSemikolon;
    private BriveVik.Common.Controls.Localization.LocalizedText localizedTextKomma;
    private BriveVik.Common.Controls.Localization.LocalizedText localizedTextLeerzeichen;
    private BriveVik.Common.Controls.Localization.LocalizedText localizedTextTabulator;
    private System.Windows.Forms.CheckBox chkIgnoreEmptyLines;
    protected System.Windows.Forms.GroupBox groupEinstellungen;
    protected System.Windows.Forms.Label label5;
    protected BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbTextDelimiter;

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
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextDataProviderPage2));
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.gridPreview = new System.Windows.Forms.DataGridView();
      this.groupEinstellungen = new System.Windows.Forms.GroupBox();
      this.chkIgnoreEmptyLines = new System.Windows.Forms.CheckBox();
      this.cmbTextDelimiter = new ComboBoxPlus();
      this.label5 = new System.Windows.Forms.Label();
      this.cntSkipRows = new System.Windows.Forms.NumericUpDown();
      this.label4 = new System.Windows.Forms.Label();
      this.cmbCultures = new ComboBoxPlus();
      this.label3 = new System.Windows.Forms.Label();
      this.cmbCharacterSet = new ComboBoxPlus();
      this.cmbSeperator = new ComboBoxPlus();
      this.lblZeichensatz = new System.Windows.Forms.Label();
      this.chkUseColumnHeaders = new System.Windows.Forms.CheckBox();
      this.label1 = new System.Windows.Forms.Label();
      this.localizedTextSemikolon = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
      this.localizedTextKomma = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
      this.localizedTextLeerzeichen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
      this.localizedTextTabulator = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);

      this.groupBox1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.gridPreview)).BeginInit();
      this.groupEinstellungen.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.cntSkipRows)).BeginInit();
      this.SuspendLayout();
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.gridPreview);
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // gridPreview
      // 
      this.gridPreview.AllowUserToAddRows = false;
      this.gridPreview.AllowUserToDeleteRows = false;
      this.gridPreview.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
      dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
      dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
      dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
      dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
      dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
      this.gridPreview.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
      this.gridPreview.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
      resources.ApplyResources(this.gridPreview, "gridPreview");
      this.gridPreview.MultiSelect = false;
      this.gridPreview.Name = "gridPreview";
      this.gridPreview.ReadOnly = true;
      this.gridPreview.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
      this.gridPreview.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.gridPreview_DataError);
      this.gridPreview.RowErrorTextNeeded += new System.Windows.Forms.DataGridViewRowErrorTextNeededEventHandler(this.gridPreview_RowErrorTextNeeded);
      // 
      // groupEinstellungen
      // 
      this.groupEinstellungen.Controls.Add(this.chkIgnoreEmptyLines);
      this.groupEinstellungen.Controls.Add(this.cmbTextDelimiter);
      this.groupEinstellungen.Controls.Add(this.label5);
      this.groupEinstellungen.Controls.Add(this.cntSkipRows);
      this.groupEinstellungen.Controls.Add(this.label4);
      this.groupEinstellungen.Controls.Add(this.cmbCultures);
      this.groupEinstellungen.Controls.Add(this.label3);
      this.groupEinstellungen.Controls.Add(this.cmbCharacterSet);
      this.groupEinstellungen.Controls.Add(this.cmbSeperator);
      this.groupEinstellungen.Controls.Add(this.lblZeichensatz);
      this.groupEinstellungen.Controls.Add(this.chkUseColumnHeaders);
      this.groupEinstellungen.Controls.Add(this.label1);
      resources.ApplyResources(this.groupEinstellungen, "groupEinstellungen");
      this.groupEinstellungen.Name = "groupEinstellungen";
      this.groupEinstellungen.TabStop = false;
      // 
      // chkIgnoreEmptyLines
      // 
      resources.ApplyResources(this.chkIgnoreEmptyLines, "chkIgnoreEmptyLines");
      this.chkIgnoreEmptyLines.Name = "chkIgnoreEmptyLines";
      this.chkIgnoreEmptyLines.UseVisualStyleBackColor = true;
      this.chkIgnoreEmptyLines.CheckedChanged += new System.EventHandler(this.chkIgnoreEmptyLines_CheckedChanged);
      // 
      // cmbTextDelimiter
      // 
      this.cmbTextDelimiter.FormattingEnabled = true;
      this.cmbTextDelimiter.Items.AddRange(new object[] {
            resources.GetString("cmbTextDelimiter.Items"),
            resources.GetString("cmbTextDelimiter.Items1")});
      resources.ApplyResources(this.cmbTextDelimiter, "cmbTextDelimiter");
      this.cmbTextDelimiter.Name = "cmbTextDelimiter";
      this.cmbTextDelimiter.SelectedIndexChanged += new System.EventHandler(this.cmbTextDelimiter_SelectedIndexChanged);
      this.cmbTextDelimiter.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cmbTextDelimiter_Format);
      this.cmbTextDelimiter.TextChanged += new System.EventHandler(this.cmbTextDelimiter_TextChanged);
      // 
      // label5
      // 
      resources.ApplyResources(this.label5, "label5");
      this.label5.Name = "label5";
      // 
      // cntSkipRows
      // 
      resources.ApplyResources(this.cntSkipRows, "cntSkipRows");
      this.cntSkipRows.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
      this.cntSkipRows.Name = "cntSkipRows";
      this.cntSkipRows.ValueChanged += new System.EventHandler(this.cntSkipRows_ValueChanged);
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      // 
      // cmbCultures
      // 
      resources.ApplyResources(this.cmbCultures, "cmbCultures");
      this.cmbCultures.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbCultures.FormattingEnabled = true;
      this.cmbCultures.Name = "cmbCultures";
      this.cmbCultures.Sorted = true;
      this.cmbCultures.SelectedIndexChanged += new System.EventHandler(this.cmbCultures_SelectedIndexChanged);
      this.cmbCultures.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cmbCultures_Format);
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // cmbCharacterSet
      // 
      this.cmbCharacterSet.DisplayMember = "EncodingName";
      this.cmbCharacterSet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbCharacterSet.FormattingEnabled = true;
      resources.ApplyResources(this.cmbCharacterSet, "cmbCharacterSet");
      this.cmbCharacterSet.Name = "cmbCharacterSet";
      this.cmbCharacterSet.SelectedIndexChanged += new System.EventHandler(this.cmbCharacterSet_SelectedIndexChanged);
      // 
      // cmbSeperator
      // 
      this.cmbSeperator.FormattingEnabled = true;
      this.cmbSeperator.Items.AddRange(new object[] {
            resources.GetString("cmbSeperator.Items"),
            resources.GetString("cmbSeperator.Items1"),
            resources.GetString("cmbSeperator.Items2"),
            resources.GetString("cmbSeperator.Items3")});
      resources.ApplyResources(this.cmbSeperator, "cmbSeperator");
      this.cmbSeperator.Name = "cmbSeperator";
      this.cmbSeperator.SelectedIndexChanged += new System.EventHandler(this.cmbSeperator_SelectedIndexChanged);
      this.cmbSeperator.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cmbSeperator_Format);
      this.cmbSeperator.TextChanged += new System.EventHandler(this.cmbSeperator_TextChanged);
      // 
      // lblZeichensatz
      // 
      resources.ApplyResources(this.lblZeichensatz, "lblZeichensatz");
      this.lblZeichensatz.Name = "lblZeichensatz";
      // 
      // chkUseColumnHeaders
      // 
      resources.ApplyResources(this.chkUseColumnHeaders, "chkUseColumnHeaders");
      this.chkUseColumnHeaders.Checked = true;
      this.chkUseColumnHeaders.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkUseColumnHeaders.Name = "chkUseColumnHeaders";
      this.chkUseColumnHeaders.UseVisualStyleBackColor = true;
      this.chkUseColumnHeaders.CheckedChanged += new System.EventHandler(this.chkUseColumnHeaders_CheckedChanged);
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // localizedTextSemikolon
      // 
      resources.ApplyResources(this.localizedTextSemikolon, "localizedTextSemikolon");
      // 
      // localizedTextKomma       
      resources.ApplyResources(this.localizedTextKomma, "localizedTextKomma");
      // 
      // localizedTextLeerzeichen
      // 
      resources.ApplyResources(this.localizedTextLeerzeichen, "localizedTextLeerzeichen");
      // 
      // localizedTextTabulator
      // 
      resources.ApplyResources(this.localizedTextTabulator, "localizedTextTabulator");
      // 
      // TextDataProviderPage2
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CanFinish = false;
      this.CanNext = false;
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.groupEinstellungen);
      this.Name = "TextDataProviderPage2";
      this.PageActivating += new System.EventHandler(this.TextDataProviderPage2_PageActivating);
      this.ValidatingPage += new System.ComponentModel.CancelEventHandler(this.TextDataProviderPage2_ValidatingPage);

      this.groupBox1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.gridPreview)).EndInit();
      this.groupEinstellungen.ResumeLayout(false);
      this.groupEinstellungen.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.cntSkipRows)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion
  }
}
