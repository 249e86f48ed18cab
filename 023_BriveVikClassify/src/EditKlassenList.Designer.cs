namespace BriveVik.Classify
{
    partial class EditKlassenList
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Timer timerForManualEditEvent;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextWert;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextVon;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextErrVon;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextErrBis;
        private BriveVik.Common.Controls.DataGridView.MultiSelectDataGridView dataGridView1;

        private BriveVik.Common.Controls.DataGridView.GenericMultiselectColumn ColumnBild;
        private BriveVik.Common.Controls.DataGridView.BrushColumn ColumnFarbe;
        private BriveVik.Common.Controls.DataGridView.ConvertedTextBoxColumn ColumnSize;
        private BriveVik.Common.Controls.DataGridView.TextBoxColumnEx ColumnVon;
        private BriveVik.Common.Controls.DataGridView.TextBoxColumnEx ColumnBis;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnBelegung;
        private System.Windows.Forms.DataGridViewImageColumn ColumnVerteilung;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSumme;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnBezeichnung;

        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextErrFormatMinMaxVertauscht;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextMehrereObenOffene;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextMehrereUntenOffene;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextErrFormatUeberlapptKlasseX;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextErrFormatIdentischZuKlasseX;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditKlassenList));
            BriveVik.Common.TypeConverter.SizeFloatConverterCm sizeFloatConverterCm1 = new BriveVik.Common.TypeConverter.SizeFloatConverterCm();
            this.dataGridView1 = new BriveVik.Common.Controls.DataGridView.MultiSelectDataGridView();
            this.ColumnBild = new BriveVik.Common.Controls.DataGridView.GenericMultiselectColumn();
            this.ColumnFarbe = new BriveVik.Common.Controls.DataGridView.BrushColumn();
            this.ColumnSize = new BriveVik.Common.Controls.DataGridView.ConvertedTextBoxColumn();
            this.ColumnVon = new BriveVik.Common.Controls.DataGridView.TextBoxColumnEx();
            this.ColumnBis = new BriveVik.Common.Controls.DataGridView.TextBoxColumnEx();
            this.ColumnBelegung = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnVerteilung = new System.Windows.Forms.DataGridViewImageColumn();
            this.ColumnSumme = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnBezeichnung = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.timerForManualEditEvent = new System.Windows.Forms.Timer(this.components);
            this.localizedTextWert = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextVon = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextErrVon = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextErrBis = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextErrFormatMinMaxVertauscht = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextMehrereObenOffene = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextMehrereUntenOffene = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextErrFormatUeberlapptKlasseX = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextErrFormatIdentischZuKlasseX = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnBild,
            this.ColumnFarbe,
            this.ColumnSize,
            this.ColumnVon,
            this.ColumnBis,
            this.ColumnBelegung,
            this.ColumnVerteilung,
            this.ColumnSumme,
            this.ColumnBezeichnung});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.FormatProvider = new System.Globalization.CultureInfo("de-DE");
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dataGridView1.MultiSelectEditCell = null;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.FormatProvider = new System.Globalization.CultureInfo("de-DE");
            dataGridViewCellStyle2.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridView1.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridView1_CellBeginEdit);
            this.dataGridView1.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellClick);
            this.dataGridView1.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellEndEdit);
            this.dataGridView1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            this.dataGridView1.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridView1_DataError);
            this.dataGridView1.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dataGridView1_UserDeletedRow);
            this.dataGridView1.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dataGridView1_UserDeletingRow);
            // 
            // ColumnBild
            // 
            this.ColumnBild.ValueType = null;
            resources.ApplyResources(this.ColumnBild, "ColumnBild");
            this.ColumnBild.Name = "ColumnBild";
            // 
            // ColumnFarbe
            // 
            this.ColumnFarbe.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ColumnFarbe.FillWeight = 77.66498F;
            resources.ApplyResources(this.ColumnFarbe, "ColumnFarbe");
            this.ColumnFarbe.Name = "ColumnFarbe";
            this.ColumnFarbe.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // ColumnSize
            // 
            this.ColumnSize.FillWeight = 90.06979F;
            resources.ApplyResources(this.ColumnSize, "ColumnSize");
            this.ColumnSize.Name = "ColumnSize";
            sizeFloatConverterCm1.RememberUserUnit = false;
            sizeFloatConverterCm1.RepresentationOf0 = null;
            this.ColumnSize.TypeConverter = sizeFloatConverterCm1;
            // 
            // ColumnVon
            // 
            this.ColumnVon.FillWeight = 90.06979F;
            resources.ApplyResources(this.ColumnVon, "ColumnVon");
            this.ColumnVon.Name = "ColumnVon";
            this.ColumnVon.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnBis
            // 
            this.ColumnBis.FillWeight = 90.06979F;
            resources.ApplyResources(this.ColumnBis, "ColumnBis");
            this.ColumnBis.Name = "ColumnBis";
            this.ColumnBis.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnBelegung
            // 
            this.ColumnBelegung.FillWeight = 63.04886F;
            resources.ApplyResources(this.ColumnBelegung, "ColumnBelegung");
            this.ColumnBelegung.Name = "ColumnBelegung";
            this.ColumnBelegung.ReadOnly = true;
            this.ColumnBelegung.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnVerteilung
            // 
            this.ColumnVerteilung.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ColumnVerteilung.FillWeight = 77.66498F;
            resources.ApplyResources(this.ColumnVerteilung, "ColumnVerteilung");
            this.ColumnVerteilung.Name = "ColumnVerteilung";
            this.ColumnVerteilung.ReadOnly = true;
            this.ColumnVerteilung.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // ColumnSumme
            // 
            this.ColumnSumme.FillWeight = 90F;
            resources.ApplyResources(this.ColumnSumme, "ColumnSumme");
            this.ColumnSumme.Name = "ColumnSumme";
            this.ColumnSumme.ReadOnly = true;
            // 
            // ColumnBezeichnung
            // 
            this.ColumnBezeichnung.FillWeight = 99.07677F;
            resources.ApplyResources(this.ColumnBezeichnung, "ColumnBezeichnung");
            this.ColumnBezeichnung.Name = "ColumnBezeichnung";
            this.ColumnBezeichnung.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // timerForManualEditEvent
            // 
            this.timerForManualEditEvent.Interval = 200;
            this.timerForManualEditEvent.Tick += new System.EventHandler(this.timerForManualEditEvent_Tick);
            // 
            // localizedTextWert
            // 
            resources.ApplyResources(this.localizedTextWert, "localizedTextWert");
            // 
            // localizedTextVon
            // 
            resources.ApplyResources(this.localizedTextVon, "localizedTextVon");
            // 
            // localizedTextErrVon
            // 
            resources.ApplyResources(this.localizedTextErrVon, "localizedTextErrVon");
            // 
            // localizedTextErrBis
            // 
            resources.ApplyResources(this.localizedTextErrBis, "localizedTextErrBis");
            // 
            // localizedTextErrFormatMinMaxVertauscht
            // 
            resources.ApplyResources(this.localizedTextErrFormatMinMaxVertauscht, "localizedTextErrFormatMinMaxVertauscht");
            // 
            // localizedTextMehrereObenOffene
            // 
            resources.ApplyResources(this.localizedTextMehrereObenOffene, "localizedTextMehrereObenOffene");
            // 
            // localizedTextMehrereUntenOffene
            // 
            resources.ApplyResources(this.localizedTextMehrereUntenOffene, "localizedTextMehrereUntenOffene");
            // 
            // localizedTextErrFormatUeberlapptKlasseX
            // 
            resources.ApplyResources(this.localizedTextErrFormatUeberlapptKlasseX, "localizedTextErrFormatUeberlapptKlasseX");
            // 
            // localizedTextErrFormatIdentischZuKlasseX
            // 
            resources.ApplyResources(this.localizedTextErrFormatIdentischZuKlasseX, "localizedTextErrFormatIdentischZuKlasseX");
            // 
            // EditKlassenList
            // 
            this.Controls.Add(this.dataGridView1);
            this.Name = "EditKlassenList";
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
