/*
 * Final step of an import wizard that shows a preview of the data and lets the user adjust how
 * each column is imported. On activation it merges the wizard's source and target schemas into
 * m_MergedSchema, reads up to 120 rows into m_CurrentPreviewTable and binds them to the grid. The
 * selection handlers edit m_MergedSchema (captions, formats, Visible/Hidden extended properties)
 * and rebuild the preview through UpdatePreviewTable followed by FillPreview. m_SelectionChanging
 * is raised whenever the page writes its own controls, so their change handlers leave the schema
 * alone. On Finish, Next or Back the merged schema, minus ignored columns, is written back to the
 * wizard; handlers index m_MergedSchema, so Activate must have built it first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using BriveVik.Common;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Logging;
using BriveVik.Common.Properties;
using BriveVik.Common.UIElements;
using BriveVik.Common.Xml;
using BriveVik.Common.Winforms;
using BriveVik.Data;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Winforms;
using BriveVik.Data.FormatSettings;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.DataManager.FormatSettings;
using BriveVik.Easymap.App.Properties;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.TypeConverter;
using IWindow = BriveVik.Common.UIElements.IWindow;
using CheckState = System.Windows.Forms.CheckState;

namespace BriveVik.Easymap.App.Dialogs.EMImportWizard
{
	/// <summary>
	/// Summary description for PageFinishImport.
	/// </summary>
	public class PageFinishImport : BriveVik.Common.Controls.Wizard.WizardPage
	{
		/// <summary>
		/// Width given to every preview column at the end of FillPreview, after scaling by the
		/// page's auto-scale factor.
		/// </summary>
		const int FixedPreviewColumnWidth = 100;

		/// <summary>
		/// Set once the grid has been scaled, so repeated ScaleControl calls scale it only once.
		/// </summary>
		private bool gridScaled = false;

        /// <summary>
        /// The grid is scaled only when the design-time and current auto-scale dimensions differ,
        /// and only on the first such call after the grid exists.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified) {
            base.ScaleControl(factor, specified);
            if (AutoScaleDimensions != CurrentAutoScaleDimensions && gridPreview != null && !gridScaled) {
				gridPreview.ScaleControl(factor);
				gridScaled = true;
			}
		}

		private bool m_CreateTableView = false;

		public bool CreateTableView
		{
			get { return m_CreateTableView; }
			set { m_CreateTableView = value; }
		}



		#region Constructor / Destructor

		public PageFinishImport()
		{
            //
            // Required for supporting the new languagehelper Control and loacalizable Controls
            //
            InitializeComponent();
		}
		#endregion

		#region Variables / Countructs

		/// <summary>
		/// DataProvider (Quelle)
		/// </summary>
		IDataProvider DataProvider;

		/// <summary>
		/// Source schema taken from the wizard in Activate; its column types are reapplied before a
		/// new format type is set.
		/// </summary>
		DataTable m_SourceSchema;
		/// <summary>
		/// Target schema read from the wizard, merged with the source schema in Activate.
		/// </summary>
		DataTable m_TargetSchema;
		/// <summary>
		/// Working schema edited by every handler; it feeds the preview reader and, trimmed,
		/// becomes the wizard's TargetSchema.
		/// </summary>
		DataTable m_MergedSchema;
		/// <summary>
		/// Rows currently bound to the grid; null when no preview could be built, which makes
		/// ValidatePage refuse Finish.
		/// </summary>
		DataTable m_CurrentPreviewTable = null;

		/// <summary>
		/// Provider captured when the page is constructed; it supplies the combo items and converts
		/// formats to and from DataColumns.
		/// </summary>
		FormatSettingsProvider m_FormatSettingProvider = FormatSettingsProvider.Current;

		/// <summary>
		/// True while the page sets its own controls; the caption, combo and check box handlers
		/// return at once when it is set.
		/// </summary>
		private bool m_SelectionChanging;

		/// <summary>
		/// Set by the Finish/Next handler so the next Activate keeps the caption typed by the user
		/// instead of resetting it to TargetTableName; Activate and Back clear it.
		/// </summary>
		bool _PersistTableCaption;
		#endregion

		#region Events / Event Handler

		/// <summary>
		/// Subscribers set Cancel to reject the table name; ValidatePage then shows an error and
		/// blocks Finish.
		/// </summary>
		public event CancelEventHandler VerifyTableName;

		/// <summary>
		/// Subscribers share one CancelEventArgs that starts with Cancel false, so the result is
		/// false only if the last value left in Cancel is true; with no subscribers it is true.
		/// </summary>
		protected bool FireVerifyTableName()
		{
			bool isValid = true;

			if (VerifyTableName != null)
			{
				CancelEventArgs e = new CancelEventArgs(!isValid);
				VerifyTableName(this, e);

				if (e.Cancel)
				{
					isValid = false;
				}
			}

			return isValid;
		}
		#endregion

		#region Methods (private)

		/// <summary>
		/// Detaches the data source before removing columns, leaving an empty grid.
		/// </summary>
		private void ClearPreviewGrid() {
			gridPreview.DataSource = null;
			gridPreview.ClearSelection();
			gridPreview.Columns.Clear();
		}

		/// <summary>
		/// Füllt die Formatauswahl
		/// </summary>
		void FillFormatCombo()
		{
			// The drop-down list is wider than the box, e.g. a 200 px combo gets a 320 px list.
			cmbFormats.DropDownWidth = (int)(cmbFormats.Width * 1.6f);

			cmbFormats.Items.Clear();

			// Items are the provider's format objects; DisplayMember makes the list show their
			// Name.
			cmbFormats.DisplayMember = "Name";

			foreach (IFormatSetting format in this.m_FormatSettingProvider.FormatSettings)
			{
				cmbFormats.Items.Add(format);
			}
		}

		DataTable GetMergedSchema(DataTable srcSchema, DataTable targetSchema)
		{
			return DataHelper.GetMergedSchema(srcSchema, targetSchema);
		}

		/// <summary>
		/// entfernt ausgeblendete Spalten aus der Zieltabellendefinition
		/// </summary>
		/// <param name="mergedSchema"></param>
		/// <returns></returns>
		DataTable GetMergedTargetSchema(DataTable mergedSchema)
		{
			// A null schema yields null, which becomes the wizard's TargetSchema as is.
			if (mergedSchema == null)
			{
				return null;
			}

			DataTable newTable = mergedSchema.Clone();

			//alle unsichtbaren löschen

			DataColumn[] cols = new DataColumn[newTable.Columns.Count];
			// Columns are copied to an array first because removing from Columns while enumerating
			// it would break the loop.
			newTable.Columns.CopyTo(cols, 0);

			foreach (DataColumn col in cols)
			{
				// Only columns marked Visible "False" without a Hidden mark are dropped; ignored
				// primary-key columns carry Hidden and stay in the target schema.
				if ((string)col.ExtendedProperties["Visible"] == false.ToString() &&
					col.ExtendedProperties["Hidden"] == null)
				{
					newTable.Columns.Remove(col);
				}
			}

			return newTable;
		}

		/// <summary>
		/// Loads the preview under a wait cursor with the wizard disabled; any failure is reported,
		/// the grid is cleared and validation still runs.
		/// </summary>
		public override void Activate()
		{
			using (new WaitCursor()) {
				ImportWizard iw = (BriveVik.Data.ImportWizard)base.ParentWizard;

				this.DataProvider = iw.DataProvider;


				// The caption is set before the provider defaults are fetched and again
				// afterwards, so the text box shows a name during the wait and the final name
				// after.
				if (_PersistTableCaption) {
					txtTablename.Text = iw.TargetTableCaption;
				} else {
					iw.TargetTableCaption = iw.TargetTableName;
					txtTablename.Text = iw.TargetTableName;
				}

				ClearPreviewGrid();
				FillFormatCombo();

				// The wizard stays disabled until the finally block; DoEvents lets the cursor and
				// text box repaint before the long-running read.
				base.ParentWizard.Enabled = false;

				Application.DoEvents();


				try {
					//Defaults der Provider holen
					iw.GetProviderDefaults();

					// Repeated after GetProviderDefaults so the text box shows the name as it
					// stands after that call.
					if (_PersistTableCaption) {
						txtTablename.Text = iw.TargetTableCaption;
					} else {
						iw.TargetTableCaption = iw.TargetTableName;
						txtTablename.Text = iw.TargetTableName;
					}

					#region show Preview of Data

					this.m_SourceSchema = iw.SourceSchema;

					// A missing source schema is thrown and lands in the catch below, which shows
					// the preview error.
					if (this.m_SourceSchema == null)
					{
						throw new Exception(BriveVik.Easymap.App.Dialogs.EMImportWizard.Dialogs_EMImportWizard_Resources.DieTabelleKannNichtGelesenWerden);
					}

					// Next is enabled only for a merged schema without a primary key; ValidatePage
					// then derives CanNext from CanFinish.
					this.m_TargetSchema = iw.TargetSchema;

					//Schema zusammenführen
					this.m_MergedSchema = this.GetMergedSchema(this.m_SourceSchema, this.m_TargetSchema);

					//no next has to be possible
					CanNext = m_MergedSchema != null && (m_MergedSchema.PrimaryKey == null || m_MergedSchema.PrimaryKey.GetLength(0) == 0);

					// Vorschau erstellen
					UpdatePreviewTable();

					// und anzeigen
					FillPreview();
					#endregion
				} catch (Exception ex) {
					// A null preview table makes ValidatePage disable Finish.
					TraceHelper.DisplayError(this.ToIWindow(), ex, BriveVik.Easymap.App.Dialogs.EMImportWizard.Dialogs_EMImportWizard_Resources.DieVorschauKonnteNichtAbgerufenWerden, true, true);

					ClearPreviewGrid();
					this.m_CurrentPreviewTable = null;
				} finally {
					// Runs on success and failure alike, so the caption flag is consumed once and
					// the wizard is always re-enabled.
					_PersistTableCaption = false;
					base.ParentWizard.Enabled = true;
				}

				// Validation runs after the try block so CanFinish reflects the preview that was
				// actually built.
				ValidatePage(false);

				base.Activate();
			}
		}

		/// <summary>
		/// Autodetection of the target DataTable
		/// until 120 rows are inserted
		/// </summary>
		/// <param name="iw">import wizard object</param>
		/// <param name="mergedSchema">Schema of the target table to read the values to</param>
		/// <param name="sourceSchema">schema of the source (i.e. excel) to read the value from</param>
		/// <returns>DataTable containing preview</returns>
		public static DataTable GetPreviewTableAndAutoDetectFormat( BriveVik.Data.ImportWizard iw, DataTable mergedSchema, DataTable sourceSchema ) {
			// Autodetection happens only on the first call for a schema: the AutoDetectDataTypes
			// marker is checked and then set, so later calls (after a format change) read rows
			// without redetecting.
			bool allocAutoDetect = false;

			//create the new table
			DataTable dt = mergedSchema.Clone();

			//read preview values
			using (IDataReader reader = iw.DataProvider.CreatePreviewReader()) {

				// formats is index-aligned with mergedSchema columns, and so with dt, which is its
				// clone.
				IFormatSetting[] formats = new IFormatSetting[mergedSchema.Columns.Count];

				for (int i = 0; i < mergedSchema.Columns.Count; i++) {

					DataColumn col = mergedSchema.Columns[i];

					formats[i] = FormatSettingsProvider.Current.FromDataColumn(col, true);
				}

				allocAutoDetect = mergedSchema.ExtendedProperties["AutoDetectDataTypes"] == null;
				mergedSchema.ExtendedProperties["AutoDetectDataTypes"] = "true";

				// Maps each merged column to its source column so ReadRow can pull values by
				// position.
				List<DataHelper._ColumnMapping> mappings = DataHelper.BuildColumnMapping(mergedSchema, sourceSchema);

				//read the data rows and convert them if needed
				for (int rowi = 0, previewRowCount = 120; reader.Read() && rowi < previewRowCount; rowi++) {
					// Values are converted with the wizard's target culture; autodetection is
					// passed through only on the first call.
					DataRow destRow = DataHelper.ReadRow(dt, reader, mappings, iw.TargetCultureInfo, allocAutoDetect);
					for (int i = 0; i < formats.GetLength(0); i++) {
						IFormatSetting format = formats[i];
						// Only columns with a KeyFormatSetting get their preview values
						// reformatted here.
						if (format is KeyFormatSetting) {
							destRow[i] = format.Format(destRow[i], iw.TargetCultureInfo);
						}
					}
					dt.Rows.Add(destRow);
				}

			}

			// Detected digit counts are turned into number formats, e.g. calculatedDigits 2 gives
			// Dezimalstellen 2, while 99 selects Sonderformat with Minutensekunden.
			if (allocAutoDetect) {
				foreach (DataColumn col in dt.Columns) {
					// A missing calculatedDigits value becomes -1, which skips the column.
					int desiredDigits = Convert.ToInt32(col.ExtendedProperties["calculatedDigits"] ?? -1);
					if (desiredDigits > -1) {
						IFormatSetting format = FormatSettingsProvider.Current.FromDataColumn(col, true);
						if (format is FliesskommazahllFormatSetting) {
							if (desiredDigits == 99) {
								((FliesskommazahllFormatSetting)format).NumberType = NumberType.Sonderformat;
								((FliesskommazahllFormatSetting)format).SonderformatType = SonderformatType.Minutensekunden;
							} else {
								((FliesskommazahllFormatSetting)format).Dezimalstellen = desiredDigits;
							}
							// Written to both the preview column and the merged schema column, so
							// later previews and the final schema keep the detected format.
							FormatSettingsProvider.Current.ToDataColumn(col, format);
							FormatSettingsProvider.Current.ToDataColumn(mergedSchema.Columns[col.ColumnName], format);
						}
					}
				}
			}
			return dt;
		}

		/// <summary>
		/// aktualisiert die Erstellung der Vorschautabelle
		/// </summary>
		void UpdatePreviewTable() {
			// On failure the error is shown and m_CurrentPreviewTable keeps its previous value.
			try {
				// Einstellung der Wizard-Klasse auswerten
				ImportWizard iw = (ImportWizard)base.ParentWizard;

				m_CurrentPreviewTable = GetPreviewTableAndAutoDetectFormat(iw, m_MergedSchema, m_SourceSchema);
			} catch (Exception ex) {
				TraceHelper.DisplayError(this.ToIWindow(), ex, true);
			}
		}

		/// <summary>
		/// Gibt die Vorschautabelle an das Grid weiter
		/// </summary>
		void FillPreview()
		{
			// Rebinds the grid to m_CurrentPreviewTable while keeping the user's selected columns
			// and scroll position.
			ImportWizard iw = (ImportWizard)base.ParentWizard;

			using (new WaitCursor()) {
				//remember selection
				DataGridViewSelectedColumnCollection sel = null;
				// If reading the selection throws, sel stays null and no selection is restored.
				try
				{
					sel = gridPreview.SelectedColumns;
				}
				catch {}

				// Captured before clearing; -1 means nothing was displayed and nothing is
				// restored.
				int cFirstColIndex = gridPreview.FirstDisplayedScrollingColumnIndex;
				int cFirstRowIndex = gridPreview.FirstDisplayedScrollingRowIndex;

				ClearPreviewGrid();
				//!!!create columns from datatable, even if they are not visible
				if (this.m_CurrentPreviewTable == null || this.m_CurrentPreviewTable.Columns.Count == 0) {
					// An empty or missing preview leaves a blank grid and a null preview table,
					// which blocks Finish.
					gridPreview.DataSource = null;
					m_CurrentPreviewTable = null;
					return;
				}
				// FullColumnSelect is not allowed while any column has automatic sorting, and
				// generated columns start out that way, so binding happens under CellSelect.
				gridPreview.SelectionMode = DataGridViewSelectionMode.CellSelect;
				// Generation is switched on only for this binding so that the columns come from
				// the table and later changes do not regenerate them.
				gridPreview.AutoGenerateColumns = true;
				gridPreview.DataSource = new BriveVik.Data.Common.DataSource(m_CurrentPreviewTable, true);
				gridPreview.AutoGenerateColumns = false;

				foreach (DataColumn col in m_CurrentPreviewTable.Columns) {
					// Columns without a generated grid column are skipped.
					DataGridViewColumn dgcol = gridPreview.Columns[col.ColumnName];
					if (dgcol != null) {
						dgcol.Name = col.ColumnName;
						dgcol.HeaderText = col.Caption;
						dgcol.DataPropertyName = col.ColumnName;

						// Left, center and right map to cell alignment; no format means left, and
						// any other alignment keeps the default.
						IFormatSetting format = FormatSettingsProvider.Current.FromDataColumn(col, true);
						if (format != null) {
							if (format.FormatAlignment == FormatAlignment.Links) {
								dgcol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
							} else if (format.FormatAlignment == FormatAlignment.Mittig) {
								dgcol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
							} else if (format.FormatAlignment == FormatAlignment.Rechts) {
								dgcol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
							}
						} else {
							dgcol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
						}

						// Ignored columns are greyed, the same colours chkIgnore applies.
						if (((string)col.ExtendedProperties["Visible"]) == false.ToString()) {
							dgcol.DefaultCellStyle.BackColor = SystemColors.ControlLight;
							dgcol.DefaultCellStyle.ForeColor = SystemColors.GrayText;
						} else {
							dgcol.DefaultCellStyle.BackColor = SystemColors.Window;
							dgcol.DefaultCellStyle.ForeColor = SystemColors.WindowText;
						}
						dgcol.SortMode = DataGridViewColumnSortMode.NotSortable;
					}
				}

				// Sorting is turned off for every column before FullColumnSelect is set back.
				SetGridPreviewSelectionMode();

				if (gridPreview.Columns.Count > 0) {
					//try to restore selected columns
					if (sel != null) {
						// An empty previous selection selects the first column; otherwise columns
						// are reselected by name.
						if (sel.Count <= 0) {
							gridPreview.Columns[0].Selected = true;
						} else {
							foreach (DataGridViewColumn selCol in sel) {
								gridPreview.Columns[selCol.Name].Selected = true;
							}
						}
					}

					//restore scroll position
					if (cFirstColIndex > -1) {
						// Scroll positions are restored only when something was displayed before.
						gridPreview.FirstDisplayedScrollingColumnIndex = cFirstColIndex;
					}

					if (cFirstRowIndex > -1) {
						gridPreview.FirstDisplayedScrollingRowIndex = cFirstRowIndex;
					}
				}

				// restore fixed size
				SizeF autoScaleFactor = this.GetAutoScaleFactor();
				foreach (DataGridViewColumn col in gridPreview.Columns) {
					// Every column gets the same width, overriding widths from binding.
					col.Width = PageFinishImport.FixedPreviewColumnWidth.Scale(autoScaleFactor);
				}
			}
		}

		/// <summary>
		/// SortMode must be NotSortable on every column before FullColumnSelect can be set.
		/// </summary>
		private void SetGridPreviewSelectionMode() {
			// Suppress sorting
			foreach( DataGridViewColumn col in this.gridPreview.Columns ) {
				col.SortMode = DataGridViewColumnSortMode.NotSortable;
			}
			gridPreview.SelectionMode = DataGridViewSelectionMode.FullColumnSelect;
		}

		/// <summary>
		/// Steuerelemente aktualisieren und evtl. FormatdatenQuader einblenden
		/// </summary>
		void gridPreview_SelectionChanged(object sender, System.EventArgs e)
		{
			// Fills caption, name, format and ignore state from the selected columns with the flag
			// raised, so those controls do not write back; each return path clears it.
			m_SelectionChanging = true;

			if (gridPreview.SelectedColumns.Count == 0)
			{
				txtColCaption.Text = "";
				txtColumnName.Text = "";

				cmbFormats.Text = null;
				chkIgnore.Checked = false;

				m_SelectionChanging = false;

				return;
			}

			// With several columns the name shows the localized multi-value text; the caption
			// shows the shared header, e.g. "A","A" gives "A", while "A","B" gives the multi-value
			// text.
			if (gridPreview.SelectedColumns.Count > 1) {
				txtColumnName.Text = locTextMehrereWerte.Value;
				txtColCaption.Text = "";
				foreach( DataGridViewColumn col in gridPreview.SelectedColumns ) {
					if( txtColCaption.Text == "" ) {
						txtColCaption.Text = col.HeaderText;
					}
					if( col.HeaderText != txtColCaption.Text ) {
						txtColCaption.Text = locTextMehrereWerte.Value;
					}
				}
			} else {
				txtColumnName.Text = gridPreview.SelectedColumns[0].Name;
				txtColCaption.Text = gridPreview.SelectedColumns[0].HeaderText;
			}

			//look for the right format
			IFormatSetting currentformat = null;
			// A format is kept only if every selected column has the same Name; once a mismatch is
			// seen, first is false and none is adopted again, e.g. X, Y, X gives no format.
			bool first = true;
			// visibleState: 0 none seen, 1 all visible, 2 all hidden, 3 mixed; e.g. visible then
			// hidden goes 1 to 3.
			int visibleState = 0;
			foreach (DataGridViewColumn col in gridPreview.SelectedColumns) {
				DataColumn dataCol = this.m_MergedSchema.Columns[col.Name];
				// A column counts as hidden when Visible is "False" or it carries a Hidden mark.
				if ((string)dataCol.ExtendedProperties["Visible"] == false.ToString()
					|| dataCol.ExtendedProperties["Hidden"] != null ) {
					//hidden
					if (visibleState == 0 ) visibleState = 2;
					if (visibleState == 1 ) visibleState = 3;
				} else {
					// visible
					if (visibleState == 0) visibleState = 1;
					if (visibleState == 2) visibleState = 3;
				}
				IFormatSetting format = this.m_FormatSettingProvider.FromDataColumn(dataCol, true);

				if (currentformat == null && first) {
					currentformat = format;
				}

				if (currentformat != null && currentformat.Name != format.Name) {
					currentformat = null;
					first = false;
				}

			}
			//selected the right format
			if (currentformat != null) {
				// The combo entry is matched by Name rather than by reference.
				foreach (IFormatSetting format in cmbFormats.Items) {
					if (format.Name == currentformat.Name) {
						cmbFormats.SelectedItem = format;
						break;
					}
				}
			} else {
				cmbFormats.SelectedItem = null;
			}

			//ignore?
			if (visibleState == 2) {
				chkIgnore.CheckState = CheckState.Checked;
			}

			if (visibleState == 1) {
				chkIgnore.CheckState = CheckState.Unchecked;
			}

			if (visibleState == 3) {
				chkIgnore.CheckState = CheckState.Indeterminate;
			}

			// setting button is enabled
			btnChooseFormat.Enabled = (this.m_FormatSettingProvider.CanDisplaySettingsDialog(currentformat) || currentformat is EMNummerFormatSetting);

			// Cleared only after the combo and check box are set, so their handlers returned
			// early.
			m_SelectionChanging = false;
		}

		/// <summary>
		/// FormatdatenQuader einblenden
		/// </summary>
		/// <returns></returns>
		DlgResult ShowFormatSettingsDialog() {
			// The flag stays raised for the whole dialog and update so that setting the combo does
			// not re-enter cmbFormats_SelectedIndexChanged; finally always clears it.
			this.m_SelectionChanging = true;

			try {
				if (gridPreview.SelectedColumns.Count == 0)
				{
					return DlgResult.Cancel;
				}

				DataGridViewSelectedColumnCollection selectedCols = gridPreview.SelectedColumns;

                // The dialog edits the format of the first selected column; on Ok that format is
                // applied to every selected column.
                IFormatSetting format = this.m_FormatSettingProvider.FromDataColumn(m_MergedSchema.Columns[selectedCols[0].Name], true);

				//preview value for excel numeric format
				if (format is IFormatPreview) {
					((IFormatPreview)format).PreviewValue = this.GetPreviewValue();
				}

                // Without a provider able to show a dialog, nothing changes and Cancel is
                // returned.
                if (!(this.m_FormatSettingProvider is IFormatSettingsProviderUI)) {
                    return DlgResult.Cancel;
                }
                DlgResult result = (this.m_FormatSettingProvider as IFormatSettingsProviderUI).DisplaySettingsDialog(this.ToIWindow(), format);
                if (result == DlgResult.Ok) {
					// For each selected column the format is stored, the source type restored,
					// MaxLength reset to -1 (no limit) and then the format's DefaultType set.
					foreach (DataGridViewColumn col in gridPreview.SelectedColumns) {
						DataColumn dataCol = this.m_MergedSchema.Columns[col.Name];
						this.m_FormatSettingProvider.ToDataColumn(dataCol, format);
						cmbFormats.SelectedItem = format;

						// Spalteneigenschaften an DataTable anpassen
						DataColumn sc = this.m_SourceSchema.Columns[col.Name];
						dataCol.DataType = sc.DataType;
						dataCol.MaxLength = -1;
						dataCol.DataType = format.DefaultType;
					}

					// Vorschau anpassen
					UpdatePreviewTable();
					// The preview is rebuilt so values show the new format.
					FillPreview();
				}
				return result;
			} finally {
				this.m_SelectionChanging = false;
			}
		}
		#endregion

		#region Methods (events)
		/// <summary>
		/// FormatSettings Dialog anzeigen
		/// </summary>
		void btnFormat_Click(object sender, System.EventArgs e)
		{
			// The dialog result is not used here.
			ShowFormatSettingsDialog();
		}

		/// <summary>
		/// Liefert einen Wert aus der Datenvorschautabelle zur
		/// Übergabe an eine Vorschauzelle im Dialog zur Formateinstellung
		/// </summary>
		/// <returns>Einen Wert oder 123456.123456</returns>
		double GetPreviewValue()
		{
			// Returns the first non-null value among the first ten grid rows of the first selected
			// column; any exception, such as non-numeric text or no selection, gives
			// 123456.123456.
			try
			{
				for( int i = 0; i < 10 && i < gridPreview.Rows.Count; i++ ) {
					object value = this.gridPreview.Rows[i].Cells[gridPreview.SelectedColumns[0].Name].Value;
					if (value != null && value != DBNull.Value) {
						return Convert.ToDouble(value);
					}
				}
			}
			catch {}

			return 123456.123456;
		}

		/// <summary>
		/// UI aktualisieren
		/// </summary>
		void cmbFormats_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Applies the picked format to every selected column and rebuilds the preview.
			IFormatSetting nf = cmbFormats.SelectedItem as IFormatSetting;

			// Ignores programmatic selections and cleared selections.
			if ( m_SelectionChanging || nf == null) {
				return;
			}

			#region Informationen aus den Daten in den Dialog übergeben

			// Runs even when no column is selected and the method returns just after.
			nf.Clear();

			// Vorschau bei EMNumber Format abhängig von den tatsächlichen Daten machen/umstellen
			if( gridPreview.SelectedColumns.Count == 0 ) {
				return;
			}

			// Stellen becomes the longest text length in the selected preview columns, e.g. "7",
			// "1234", "56" gives 4; DBNull counts as 0.
			if (nf is EMNummerFormatSetting ) {
				try
				{
					if( m_CurrentPreviewTable != null ) {
						int stellen = 0;
						foreach( DataRow row in m_CurrentPreviewTable.Rows ) {
							foreach (DataGridViewColumn col in gridPreview.SelectedColumns) {
								int len = row[col.Name].ToString().Length;
								if (len > stellen) {
									stellen = len;
								}
							}
						}
						((EMNummerFormatSetting)nf).Stellen = stellen;
					}
				}
				catch
				{
					// A failure only asserts; Stellen stays as it was.
					TraceHelper.Assert(false, false);
				}
			}
			#endregion

			#region FormatSettings und Daten in eine Tabelle schreiben

			// Same schema update as the Ok path of ShowFormatSettingsDialog.
			foreach (DataGridViewColumn col in gridPreview.SelectedColumns) {
				DataColumn dataCol = this.m_MergedSchema.Columns[col.Name];

				this.m_FormatSettingProvider.ToDataColumn(dataCol, nf);

				// Spalteneigenschaften an DataTable anpassen
				DataColumn sc = this.m_SourceSchema.Columns[col.Name];
				dataCol.DataType = sc.DataType;
				dataCol.MaxLength = -1;
				dataCol.DataType = nf.DefaultType;
			}
			#endregion

			// For this format the settings dialog opens at once, reading the format just stored on
			// the first selected column.
			if( nf is EMNummerFormatSetting ) {
				btnFormat_Click(this, EventArgs.Empty);
			}

			#region Vorschau und Dialog wieder aktualisieren

			// Runs whether or not the dialog was confirmed.
			UpdatePreviewTable();
			FillPreview();
			#endregion
		}

		/// <summary>
		/// Spalte ausblenden
		/// </summary>
		void chkIgnore_CheckStateChanged(object sender, System.EventArgs e)
		{
			// Wired to CheckedChanged; ignored while the page sets the box itself.
			if (m_SelectionChanging) {
				return;
			}
			foreach (DataGridViewColumn viewCol in gridPreview.SelectedColumns) {
				DataColumn col = this.m_MergedSchema.Columns[viewCol.Name];

				// Primary-key columns also get a Hidden mark, which GetMergedTargetSchema keeps
				// them by and ValidatePage counts as hidden.
				if (this.IsPrimaryKey(m_MergedSchema, col)) {
					if (this.chkIgnore.Checked) {
						col.ExtendedProperties["Hidden"] = true.ToString();
					} else {
						col.ExtendedProperties.Remove("Hidden");
					}
				}

				// Unchecking stores null, which no longer compares equal to "False", so the column
				// counts as visible again.
				col.ExtendedProperties["Visible"] = this.chkIgnore.Checked ? false.ToString() : null;

				viewCol.DefaultCellStyle.BackColor = this.chkIgnore.Checked ? SystemColors.ControlLight : SystemColors.Window;
				viewCol.DefaultCellStyle.ForeColor = this.chkIgnore.Checked ? SystemColors.GrayText : SystemColors.WindowText;
			}

			// Revalidates because hiding every column blocks Finish.
			ValidatePage(false);
		}

		/// <summary>
		/// Compares by reference against the table's primary key columns; an empty key returns
		/// false.
		/// </summary>
		bool IsPrimaryKey(DataTable tbl, DataColumn col) {
			foreach (DataColumn c in tbl.PrimaryKey) {
				if (c == col) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Feldbezeichnung und ggf. Dateispalte(n) anpassen
		/// </summary>
		void txtColCaption_TextChanged(object sender, System.EventArgs e)
		{
			// Ignores programmatic edits and the multi-value text itself.
			if(   m_SelectionChanging
			   || txtColCaption.Text == locTextMehrereWerte.Value ) {
				return;
			}

			// The trimmed caption goes to every selected column header and its schema caption.
			string name = txtColCaption.Text.Trim();
			foreach (DataGridViewColumn viewCol in gridPreview.SelectedColumns) {
				DataColumn dataCol = this.m_MergedSchema.Columns[viewCol.Name];

				viewCol.HeaderText = name;
				dataCol.Caption = viewCol.HeaderText;
			}

			// Alle Spaltentitel anpassen (auch die nicht ausgewählten)
			int i = 1;
			string s = null;
			bool iterate = true;
			// Finds the first suffix i such that "name (i)" is not used as a header.
			while (iterate) {
				s = name + " (" +  i + ")";
				iterate = false;
				foreach (DataGridViewColumn viewCol in gridPreview.Columns) {
					if (viewCol.HeaderText == s) {
						iterate = true;
						i++;
					}
				}
			}
			// If "name (1)" was free, the first column in grid order keeps the plain name and the
			// others get "name (2)", "name (3)"; e.g. two columns captioned "X" become "X" and "X
			// (2)". Otherwise every column with that name is suffixed from i.
			foreach (DataGridViewColumn viewCol in gridPreview.Columns) {
				DataColumn dataCol = this.m_MergedSchema.Columns[viewCol.Name];
				if (viewCol.HeaderText == name) {
					if (i == 1) {
						i++;
					} else {
						s = name + " (" +  i + ")";
						viewCol.HeaderText = s;
						dataCol.Caption = viewCol.HeaderText;
						i++;
					}
				}
			}
		}

		void txtColCaption_Enter(object sender, System.EventArgs e)
		{
			// Entering the box clears the multi-value text under the flag so no column is renamed.
			if (txtColCaption.Text		== locTextMehrereWerte.Value
				&& gridPreview.SelectedColumns.Count > 0 ) {
				m_SelectionChanging = true;
				txtColCaption.Text = "";
				m_SelectionChanging = false;
			}
		}

		void txtColCaption_Leave(object sender, System.EventArgs e)
		{
			// Leaving an empty box with columns selected puts the multi-value text back, again
			// without renaming.
			if (txtColCaption.Text == ""
				&& gridPreview.SelectedColumns.Count > 0 ) {
				m_SelectionChanging = true;
				txtColCaption.Text = locTextMehrereWerte.Value;
				m_SelectionChanging = false;
			}
		}

		void txtTablename_TextChanged(object sender, System.EventArgs e)
		{
			// Every name change revalidates, which also raises VerifyTableName.
			ValidatePage(false);
		}
		#endregion

		#region Methods (internal)
		/// <summary>
		/// Prüft die Gültigkeit der Eingabewerte dieser Seite
		/// </summary>
		/// <returns></returns>
		public override bool ValidatePage(bool MessageAllowed)
		{
			// An empty name returns early without updating CanNext or raising FireChanged;
			// otherwise the name is stored as the wizard's caption before it is verified.
			ImportWizard iw = (ImportWizard)base.ParentWizard;

			// Tabellenname leer?
			if(txtTablename.Text == "") {
				CanFinish = false;
				return false;
			}
			// Namen im ImportWizard verwalten
			iw.TargetTableCaption = txtTablename.Text;

			CanFinish = true;

			// Namen schon vorhanden?
			if(!FireVerifyTableName()) {
				errorProvider1.SetError(txtTablename,Properties.Resources.ImportWizardFinishPageTablenameErrorMessage);
				CanFinish = false;
			} else {
				errorProvider1.Clear();
			}
			// gibt es Spalten?
			if (CanFinish) {
				CanFinish = m_CurrentPreviewTable != null && m_CurrentPreviewTable.Columns.Count > 0;
			}
			if (CanFinish && m_MergedSchema != null) {
				// oder sind alle Spalten nicht sichtbar?
				int i = m_CurrentPreviewTable.Columns.Count;
				// Starts from the preview column count and subtracts every hidden or ignored
				// merged column, e.g. 5 columns with 5 ignored leaves 0 and blocks Finish.
				foreach (DataColumn dataCol in m_MergedSchema.Columns) {
					if (dataCol.ExtendedProperties["Hidden"] != null
						|| (string)dataCol.ExtendedProperties["Visible"] == false.ToString()) {
						i--;
					}
				}
				if (i < 1) {
					CanFinish = false;
				}
			}

			// Next follows Finish.
			CanNext = CanFinish;

			// Raised after CanFinish and CanNext have their final values.
			FireChanged();

			return this.CanFinish;
		}
		#endregion

		#region Events / Event Handler (overridden)
		private void PageFinishImport_FinishPressed(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Stores the merged schema without ignored columns as the wizard's target schema and
			// keeps the caption for the next activation; errors are shown without cancelling.
			ImportWizard iw = (ImportWizard)base.ParentWizard;

			try
			{
				iw.TargetSchema = GetMergedTargetSchema(m_MergedSchema);
				_PersistTableCaption = true;
			}
			catch(Exception ex)
			{
				TraceHelper.DisplayError(this.ToIWindow(), ex, true);
			}
		}

		private void PageFinishImport_NextPressed(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Next stores the schema the same way as Finish.
			this.PageFinishImport_FinishPressed(sender, e);
		}

		private void PageFinishImport_BackPressed(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Back stores the schema too but drops the caption flag, so returning to this page
			// resets the caption from TargetTableName.
			this.PageFinishImport_FinishPressed(sender, e);
			_PersistTableCaption = false;
		}

		private void chkLiveTable_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// Writes a DataProvider root element with a short Type name, followed by the
			// provider's own XML, to the chosen file; DataProvider is set in Activate.
			ImportWizard iw = (ImportWizard)base.ParentWizard;

			if(saveFileDialog.ShowDialog (this) == DialogResult.OK)
			{
				StreamWriter stream = new StreamWriter(this.saveFileDialog.FileName);
				LTXmlTextWriter writer = new LTXmlTextWriter(stream);
				writer.Formatting = Formatting.Indented;

				writer.WriteStartDocument();

				writer.WriteStartElement("DataProvider");

				writer.WriteAttributeString("Type", ShortTypeNames.GetShortTypeName(DataProvider.GetType()));

				DataProvider.WriteXml(writer);

				writer.WriteEndElement();

				writer.WriteEndDocument();

				stream.Close();
			}
		}
		#endregion

        private void gridPreview_RowErrorTextNeeded(object sender, DataGridViewRowErrorTextNeededEventArgs e) {
        }

		private void gridPreview_DataError(object sender, DataGridViewDataErrorEventArgs e) {
			// Grid conversion errors are reported instead of thrown.
			e.ThrowException = false;
			TraceHelper.TraceAndReportError(e.Exception, true, true);
		}

        /// <summary>
        /// Releases the designer components and drops VerifyTableName subscribers.
        /// </summary>
        protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if( components != null ) {
					components.Dispose();
				}
			}
			if( disposing ) {
				VerifyTableName = null;
			}
			base.Dispose( disposing );
		}

	    /// <summary>
	    /// Designer setup: creates the controls, applies localized resources and wires the
	    /// handlers; the page starts with Next disabled.
	    /// </summary>
	    private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageFinishImport));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			this.label1 = new System.Windows.Forms.Label();
			this.txtTablename = new System.Windows.Forms.TextBox();
			this.errorProvider1 = new BriveVik.Common.Controls.HighDPI.ErrorProvider(this.components);
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.chkIgnore = new System.Windows.Forms.CheckBox();
			this.btnChooseFormat = new System.Windows.Forms.Button();
			this.cmbFormats = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.txtColumnName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtColCaption = new System.Windows.Forms.TextBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.gridPreview = new System.Windows.Forms.DataGridView();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.locTextMehrereWerte = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridPreview)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// txtTablename
			// 
			resources.ApplyResources(this.txtTablename, "txtTablename");
			this.txtTablename.Name = "txtTablename";
			this.txtTablename.TextChanged += new System.EventHandler(this.txtTablename_TextChanged);
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.chkIgnore);
			this.groupBox1.Controls.Add(this.btnChooseFormat);
			this.groupBox1.Controls.Add(this.cmbFormats);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.txtColumnName);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.txtColCaption);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// chkIgnore
			// 
			resources.ApplyResources(this.chkIgnore, "chkIgnore");
			this.chkIgnore.Name = "chkIgnore";
			this.chkIgnore.UseVisualStyleBackColor = true;
			this.chkIgnore.CheckedChanged += new System.EventHandler(this.chkIgnore_CheckStateChanged);
			// 
			// btnChooseFormat
			// 
			resources.ApplyResources(this.btnChooseFormat, "btnChooseFormat");
			this.btnChooseFormat.Name = "btnChooseFormat";
			this.btnChooseFormat.UseVisualStyleBackColor = true;
			this.btnChooseFormat.Click += new System.EventHandler(this.btnFormat_Click);
			// 
			// cmbFormats
			// 
			this.cmbFormats.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbFormats.FormattingEnabled = true;
			resources.ApplyResources(this.cmbFormats, "cmbFormats");
			this.cmbFormats.Name = "cmbFormats";
			this.cmbFormats.SelectedIndexChanged += new System.EventHandler(this.cmbFormats_SelectedIndexChanged);
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// txtColumnName
			// 
			resources.ApplyResources(this.txtColumnName, "txtColumnName");
			this.txtColumnName.Name = "txtColumnName";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// txtColCaption
			// 
			resources.ApplyResources(this.txtColCaption, "txtColCaption");
			this.txtColCaption.Name = "txtColCaption";
			this.txtColCaption.TextChanged += new System.EventHandler(this.txtColCaption_TextChanged);
			this.txtColCaption.Enter += new System.EventHandler(this.txtColCaption_Enter);
			this.txtColCaption.Leave += new System.EventHandler(this.txtColCaption_Leave);
			// 
			// groupBox2
			// 
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Controls.Add(this.gridPreview);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// gridPreview
			// 
			this.gridPreview.AllowUserToAddRows = false;
			this.gridPreview.AllowUserToDeleteRows = false;
			this.gridPreview.AllowUserToOrderColumns = true;
			this.gridPreview.AllowUserToResizeRows = false;
			this.gridPreview.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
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
			this.gridPreview.Name = "gridPreview";
			this.gridPreview.ReadOnly = true;
			this.gridPreview.RowHeadersVisible = false;
			this.gridPreview.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.gridPreview.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullColumnSelect;
			this.gridPreview.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.gridPreview_DataError);
			this.gridPreview.RowErrorTextNeeded += new System.Windows.Forms.DataGridViewRowErrorTextNeededEventHandler(this.gridPreview_RowErrorTextNeeded);
			this.gridPreview.SelectionChanged += new System.EventHandler(this.gridPreview_SelectionChanged);
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.DefaultExt = "EMImp";
			resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
			// 
			// locTextMehrereWerte
			// 
			resources.ApplyResources(this.locTextMehrereWerte, "locTextMehrereWerte");
			// 
			// PageFinishImport
			// 
			resources.ApplyResources(this, "$this");
			this.CanNext = false;
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.txtTablename);
			this.Controls.Add(this.label1);
			this.Name = "PageFinishImport";
			this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.PageFinishImport_FinishPressed);
			this.NextPressed += new System.ComponentModel.CancelEventHandler(this.PageFinishImport_NextPressed);
			this.BackPressed += new System.ComponentModel.CancelEventHandler(this.PageFinishImport_BackPressed);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridPreview)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtTablename;
		private BriveVik.Common.Controls.HighDPI.ErrorProvider errorProvider1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		/// <summary>
		/// Read-only, column-selecting grid bound to m_CurrentPreviewTable by FillPreview.
		/// </summary>
		private System.Windows.Forms.DataGridView gridPreview;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtColumnName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtColCaption;
		private System.Windows.Forms.CheckBox chkIgnore;
		private System.Windows.Forms.Button btnChooseFormat;
		private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbFormats;
		/// <summary>
		/// Localized text shown in the name and caption boxes when several columns are selected.
		/// </summary>
		private LocalizedText locTextMehrereWerte;
    }
}
