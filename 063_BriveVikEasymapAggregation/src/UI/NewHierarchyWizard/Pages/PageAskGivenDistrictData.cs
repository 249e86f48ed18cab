/*
 * Collects where district data for a new hierarchy comes from: either no external data, or a table
 * with a key column, optional name, fill and weight columns, and an access mode. OnEnterPage loads
 * the stored choices from ThisStructureCreationInfo into the controls, and OnExitPage writes them
 * back. When the data choice, key column or access mode changes, OnExitPage calls
 * ResetFutureSettings. Choosing a table refills every column combo: stored columns are restored
 * when the stored source is that table, and otherwise columns are preselected by preferred names
 * and by scoring. The view-versus-copy preference is kept in the static
 * PageAskGivenReference.LastAccessModeView, so it carries over between pages.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using BriveVik.Common.Logging;
using BriveVik.Common.Utilities;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.UIDescriptors;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls;
using Column = BriveVik.Data.Common.Column;
#endregion

namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages
{
	public class PageAskGivenDistrictData : NewHierarchyStrutureWizardPage
	{
		#region Private Members

		private bool m_bAllowOnlyTableMode;
		/// <summary>
		/// CanFinish as it was on entering the page. Each later CanFinish is this value ANDed with
		/// CanNext, so the page can take Finish away but never grant it.
		/// </summary>
		private bool m_bDefCanFinish;
		/// <summary>
		/// Set by every selection change on cbColumnNames, including changes made in code. The key
		/// handler clears it again after its own suggestion, and OnEnterPage clears it last, so
		/// only a selection by the user stops the automatic name suggestion.
		/// </summary>
		private bool	m_bNamenManuellModifiziert;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;
		
		#region Locals

		protected ToolTip toolTip1;
		protected Label labelTabellenspalte;
		protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbTables;
		protected Label labelSchlüsselspalte;
		protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbColumnKeys;
		protected Label labelBezeichnungsspalte;
		protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbColumnNames;
		protected Label labelFarbvorgabespalte;
		protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbColors;
		protected GroupBox groupBox1;
		protected RadioButton rbAccessDirect;
		protected RadioButton rbAccessCopy;
		protected RadioButton rbAccessView;
		protected TmpDataDropDownButton btnCreateDataSource;
		protected Panel panelGivenDistrictData;
		protected Panel panelBasisentscheidung;
		protected RadioButton rbOhneDaten;
		protected RadioButton rbMitDaten;
		protected BriveVik.Common.Controls.Textfields.FormattableLabel labelFragebasisdaten;
		protected BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRuleDaten;

		#endregion
		/// <summary>
		/// Each of these three texts holds a semicolon-separated list of column names, which is
		/// split at each use and passed to SelectColumnWithName.
		/// </summary>
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextPreferredKeyColumnNames;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextPreferredNameColumnNames;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextPreferredColorColumnNames;
		internal BriveVik.Common.Controls.Localization.LocalizedText localizedTextNichtVerfuegbar;
		private BriveVik.Data.Matching.VorschauDropDown vorschau1;
		/// <summary>
		/// Format string whose {0} receives PluralEntityName for the caption of
		/// horizontalRuleDaten.
		/// </summary>
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextDatenSeparator;
		protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbColumnWeight;
		protected Label labelGewichtungsspalte;
		protected BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRuleSpalten;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		#endregion

		public PageAskGivenDistrictData()
		{
			InitializeComponent();
			TraceHelper.Assert(AutoScaleMode == DefaultAutoScaleMode, false);	// Schrift nicht ausgewuchtet und Dialog an falscher Stelle (!) bei Skalierung 118%
			ApplyAutoScaleModeFont(typeof(PageAskGivenDistrictData));
		}

		#region Public Properties

		/// <summary>
		/// When true, OnEnterPage disables rbOhneDaten and forces rbMitDaten, so external table
		/// data becomes mandatory.
		/// </summary>
		[DefaultValue(false)]
		public bool AllowOnlyTableMode
		{
			get { return m_bAllowOnlyTableMode; }
			set { m_bAllowOnlyTableMode = value; }
		}

		#endregion

		protected override void OnEnterPage()
		{
			// Must be captured before FillTables, because FillTables overwrites CanFinish with
			// this value ANDed with CanNext.
			m_bDefCanFinish = CanFinish;

			// Selecting a table here raises the table handler, which fills and preselects all
			// column combos before the stored column names are applied below.
			FillTables();

			rbOhneDaten.Checked = ThisStructureCreationInfo.UseInternalDistrictData;
			rbMitDaten.Checked = (!rbOhneDaten.Checked);

			if (AllowOnlyTableMode)
			{
				rbOhneDaten.Enabled = false;
				rbMitDaten.Checked = true;
			}

			// Keys are restored before names: a key change may suggest a name, and setting the
			// stored name afterwards overrides that suggestion. The weight column is also restored
			// here, because OnSelectedTableChanged preselects it only by fixed names.
			if (ThisStructureCreationInfo.DistrictDataDataSource != null)
			{
				cbTables.SelectedItem = ThisStructureCreationInfo.DistrictDataDataSource;
				cbColumnKeys.SetSelectedColumnName(ThisStructureCreationInfo.DistrictDataKeyColumn);
				cbColumnNames.SetSelectedColumnName(ThisStructureCreationInfo.DistrictDataNameColumn);
				cbColors.SetSelectedColumnName(ThisStructureCreationInfo.DistrictDataFillColumn);
				cbColumnWeight.SetSelectedColumnName(ThisStructureCreationInfo.DistrictDataWeightColumn);
			}
			btnCreateDataSource.Enabled = ParentWizard.CreateTemporaryDataSourceSupported;

			labelFragebasisdaten.SetParameters(ThisStructureCreationInfo.PluralEntityName);

			horizontalRuleDaten.Caption = string.Format(localizedTextDatenSeparator.Value, ThisStructureCreationInfo.PluralEntityName);

			EnableControls();
			// Cleared last because the programmatic selections above have set it through the name
			// combo's handler.
			m_bNamenManuellModifiziert = false;
		}

		protected override bool OnCheckCanExitPage(bool allowUI)
		{
			return base.OnCheckCanExitPage(allowUI);
		}

		protected override void OnExitPage(ExitPageModes m)
		{
			// ask if settings have to be reset
			bool bSettingsResetNeccessary = false;
			// A switch between internal and external data alone requires a reset.
			bSettingsResetNeccessary |= ThisStructureCreationInfo.UseInternalDistrictData != rbOhneDaten.Checked;

			// Settings are stored only when external data is chosen and a table is selected;
			// otherwise the else branch clears the source and the key, name and fill columns.
			if (cbTables.SelectedItem != null && rbMitDaten.Checked)
			{
				string strOldDistrictDataKeyColumn = ThisStructureCreationInfo.DistrictDataKeyColumn;
				var ePrevSettingOps = ThisStructureCreationInfo.ExternalPropertyStoreAccessMode;
				ThisStructureCreationInfo.DistrictDataDataSource = GetDataSource(cbTables.SelectedItem);
				ThisStructureCreationInfo.DistrictDataKeyColumn = cbColumnKeys.GetSelectedColumnName();
				ThisStructureCreationInfo.DistrictDataNameColumn = cbColumnNames.GetSelectedColumnName();
				ThisStructureCreationInfo.DistrictDataFillColumn = cbColors.GetSelectedColumnName();
				ThisStructureCreationInfo.DistrictDataWeightColumn = cbColumnWeight.GetSelectedColumnName();
				// The view button and the case where no button is checked both map to
				// CreateWrapper.
				if (rbAccessDirect.Checked)
					ThisStructureCreationInfo.ExternalPropertyStoreAccessMode = CreateSelectedPropertyStoreCopyOps.DirectUse;
				else if (rbAccessCopy.Checked)
					ThisStructureCreationInfo.ExternalPropertyStoreAccessMode = CreateSelectedPropertyStoreCopyOps.CreateCopy;
				else
					ThisStructureCreationInfo.ExternalPropertyStoreAccessMode = CreateSelectedPropertyStoreCopyOps.CreateWrapper;

				// Only changes to the key column or to the access mode force a reset; changes to
				// the name, fill or weight columns do not.
				bSettingsResetNeccessary |= (strOldDistrictDataKeyColumn != ThisStructureCreationInfo.DistrictDataKeyColumn);
				bSettingsResetNeccessary |= (ePrevSettingOps != ThisStructureCreationInfo.ExternalPropertyStoreAccessMode);
			}
			else
			{
				ThisStructureCreationInfo.DistrictDataDataSource = null;
				ThisStructureCreationInfo.DistrictDataKeyColumn = null;
				ThisStructureCreationInfo.DistrictDataNameColumn = null;
				ThisStructureCreationInfo.DistrictDataFillColumn = null;
			}

			// Derived rather than copied from the radio button, so choosing external data without
			// a source or a key column is still stored as internal data.
			ThisStructureCreationInfo.UseInternalDistrictData = ThisStructureCreationInfo.DistrictDataDataSource == null || ThisStructureCreationInfo.DistrictDataKeyColumn == null;

			if (bSettingsResetNeccessary)
				ResetFutureSettings();
		}

		protected override void ResetSettings()
		{
			base.ResetSettings();

			// Restores the defaults: internal data and no source. The stored column names are left
			// unchanged.
			ThisStructureCreationInfo.UseInternalDistrictData = true;
			ThisStructureCreationInfo.DistrictDataDataSource = null;
		}

		protected virtual bool CanNextAllowed
		{
			// Next is possible with a selected table, or when no external data is wanted.
			get { return (SelectedDataSource != null || rbOhneDaten.Checked); }
		}

		#region Fill associated source data and columns

		/// <summary>
		/// Fill tables with data sources to select from.
		/// </summary>
		private void FillTables()
		{
			cbTables.Descriptor = TableUIDescriptor.Default;

			cbTables.DataSource = ValidStructualDataSources;
			// The stored source is reused only when external data was in use. Otherwise
			// GetPreselectedTable picks the entry from the new list.
			if (!ThisStructureCreationInfo.UseInternalDistrictData && ThisStructureCreationInfo.DistrictDataDataSource != null)
			{
				cbTables.SelectedItem = ThisStructureCreationInfo.DistrictDataDataSource;
			}
			else
			{
				cbTables.SelectedItem = GetPreselectedTable(cbTables.DataSource);
			}

			CanNext = CanNextAllowed;
			CanFinish = (m_bDefCanFinish && CanNext);
		}

		protected DataSource SelectedDataSource
		{
			get { return GetDataSource(cbTables.SelectedItem); }
		}

		/// <summary>
		/// Lazy iterator, so the columns are enumerated again each time the combo reads it. The
		/// dummy is yielded last so that optional columns can be set to "not given"; the key combo
		/// is filled without it and therefore always needs a real column.
		/// </summary>
		protected IEnumerable<Column> GetColumnsAndNotGivenDummy(DataSource ds, bool forceConvertible)
		{
			if (forceConvertible)
			{
				foreach (var col in ds.VisibleConvertibleColumns().GetOrdered())
					yield return col;
			}
			else
			{
				foreach (var col in ds.VisibleColumns().GetOrdered())
					yield return col;
			}

			yield return NotGivenDummyColumn.Instance;
		}

		private void cbTables_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			OnSelectedTableChanged();
		}
		protected virtual void OnSelectedTableChanged()
		{
			cbColumnKeys.Descriptor = TableUIDescriptor.Default;
			cbColumnKeys.DataSource = SelectedDataSource.VisibleConvertibleColumns().GetOrdered();
			// For each combo the stored column wins only if external data was used, the stored
			// source is this table and a column was stored. Otherwise the preferred names decide,
			// with the dummy as fallback.
			if (!ThisStructureCreationInfo.UseInternalDistrictData && ThisStructureCreationInfo.DistrictDataDataSource == SelectedDataSource
				 && ThisStructureCreationInfo.DistrictDataKeyColumn != null)
			{
				cbColumnKeys.SetSelectedColumnName(ThisStructureCreationInfo.DistrictDataKeyColumn);
			}
			else
			{
				cbColumnKeys.SelectColumnWithName(localizedTextPreferredKeyColumnNames.Value.Split(';'));
				// Overrides the preferred-name choice whenever a column scores positively. The
				// first-column fallback inside GetBestKeyToColumn applies only when no preferred
				// name matched.
				Column cSuggestedColForKey = GetBestKeyToColumn();
				if (cSuggestedColForKey != null)
					cbColumnKeys.SelectedItem = cSuggestedColForKey;
			}

			cbColumnNames.Descriptor = TableUIDescriptor.Default;
			// Setting the key combo above may already have suggested a name; the suggestion is
			// recomputed here after the preferred names, so a scored column beats a preferred
			// name.
			cbColumnNames.DataSource = GetColumnsAndNotGivenDummy(SelectedDataSource, true);
			if (!ThisStructureCreationInfo.UseInternalDistrictData && ThisStructureCreationInfo.DistrictDataDataSource == SelectedDataSource
				  && ThisStructureCreationInfo.DistrictDataNameColumn != null)
			{
				cbColumnNames.SetSelectedColumnName(ThisStructureCreationInfo.DistrictDataNameColumn);
			}
			else
			{
				cbColumnNames.SelectColumnWithName(localizedTextPreferredNameColumnNames.Value.Split(';'));
				if (cbColumnNames.SelectedItem == null)
				{
					cbColumnNames.SelectedItem = NotGivenDummyColumn.Instance;
				}
				Column cBestNameColForKey = GetBestNameColForKeyColumn();
				if (cBestNameColForKey != null)
					cbColumnNames.SelectedItem = cBestNameColForKey;
			}

			cbColors.Descriptor = TableUIDescriptor.Default;
			// Fill columns may be of any visible type, whereas names and weights are limited to
			// convertible columns.
			cbColors.DataSource = GetColumnsAndNotGivenDummy(SelectedDataSource, false);
			if (!ThisStructureCreationInfo.UseInternalDistrictData && ThisStructureCreationInfo.DistrictDataDataSource == SelectedDataSource
				  && ThisStructureCreationInfo.DistrictDataFillColumn != null)
			{
				cbColors.SetSelectedColumnName(ThisStructureCreationInfo.DistrictDataFillColumn);
			}
			else
			{
				cbColors.SelectColumnWithName(localizedTextPreferredColorColumnNames.Value.Split(';'));
				if (cbColors.SelectedItem == null)
				{
					cbColors.SelectedItem = NotGivenDummyColumn.Instance;
				}
			}


			// Gewichtungsspalte

			cbColumnWeight.Descriptor = TableUIDescriptor.Default;
			cbColumnWeight.DataSource = GetColumnsAndNotGivenDummy(SelectedDataSource, true);
			// Fixed, non-localized candidate names; stored weight settings are applied only by
			// OnEnterPage.
			cbColumnWeight.SelectColumnWithName("Gewicht", "Kapazität", "Weight", "Capacity");
			if (cbColumnWeight.SelectedItem == null)
			{
				cbColumnWeight.SelectedItem = NotGivenDummyColumn.Instance;
			}

			vorschau1.DataSource = SelectedDataSource;
			
			// Runs after the columns are set, because the enabled state of the view option depends
			// on SelectedDataSource.
			SelectExternalPropertyStoreAccessMode();
		}

		#endregion
		#region Create Mode

		/// <summary>
		/// Because this returns false, rbAccessDirect stays disabled and
		/// SelectExternalPropertyStoreAccessMode always falls back to copy when view is not
		/// allowed.
		/// </summary>
		private bool DirectAccessAllowed
		{
			/* Da kein direkter Zugriff auf MDBs möglicht ist, der MDB-Name auch nichts hilft,
			 * entfällt auch der direkte Zugriff (ist auch eine Beschrinkung des MDB-Providers.
			 * */
			get { return false; } // 2014-10-20 Deaktiviert
		}
		private bool ViewAllowed
		{
			get
			{
				// A linked view needs an existing territory system, so it is offered only when
				// the table is loaded as a new table (no update of existing data).
				if (ThisStructureCreationInfo.UpdateMode != UpdateModes.NewTable)
					return false; // we need an existing territory system
				return CheckVerknuepfteDatenErlaubt(SelectedDataSource);
			}
		}
		/// <summary>
		/// When view is not allowed, the mode is forced to direct or copy. When it is allowed, the
		/// last choice remembered in PageAskGivenReference is restored.
		/// </summary>
		private void SelectExternalPropertyStoreAccessMode()
		{
			if (SelectedDataSource == null)
				return;

			rbAccessDirect.Enabled = DirectAccessAllowed;
			rbAccessView.Enabled = ViewAllowed;

			if (!rbAccessView.Enabled)
			{
				if (DirectAccessAllowed)
					rbAccessDirect.Checked = true;
				else
					rbAccessCopy.Checked = true;
				return;
			}

			if (rbAccessView.Enabled)
			{
				if (PageAskGivenReference.LastAccessModeView)
					rbAccessView.Checked = true;
				else
					rbAccessCopy.Checked = true;
			}
		}

		#endregion
		#region Automatic Name Prediction

		private void cbColumnKeys_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The key column can change which modes are allowed. If direct access is checked but
			// no longer allowed, the mode is chosen again.
			rbAccessDirect.Enabled = DirectAccessAllowed;
			if (!rbAccessDirect.Enabled)
			{
				if (rbAccessDirect.Checked)
					SelectExternalPropertyStoreAccessMode();
			}

			// Once the user has picked a name column, key changes no longer replace it.
			if (!m_bNamenManuellModifiziert)
			{
				Column cBestNameColForKey = GetBestNameColForKeyColumn();
				if (cBestNameColForKey != null)
					cbColumnNames.SelectedItem = cBestNameColForKey;
				m_bNamenManuellModifiziert = false; // Selected Item hat den Wert auf true gesetzt.
			}
		}

		private void cbColumnNames_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			m_bNamenManuellModifiziert = true;
		}

		private Column GetBestKeyToColumn()
		{
			if (SelectedDataSource == null)
				return null;

			// Only positive scores count. If no column scores, the first convertible column is
			// used, but only when no preferred key name was selected.
			int iBestScore = 0;
			Column cBest = null;
			// Only a strictly higher score replaces the current best, so on ties the first column
			// in the enumeration wins.
			foreach (Column col in SelectedDataSource.VisibleConvertibleColumns())
			{
				int iScore = PageAskGivenReference.GetBestRefernceToColumnScore(col, this);
				if (iScore > iBestScore)
				{
					iBestScore = iScore;
					cBest = col;
				}
			}

			// Falls back to the first convertible column so a key is preselected whenever the
			// table has such columns.
			if (cBest == null && cbColumnKeys.SelectedItem == null)
				cBest = SelectedDataSource.VisibleConvertibleColumns().GetOrdered().Cast<Column>().FirstOrDefault();

			return cBest;
		}

		private int GetBestNameColForKeyColumnScore(Column c, Column cKey)
		{
			PropertyDescriptor pdCandidate = c.PropertyDescriptor;
			PropertyDescriptor pdKey = cKey.PropertyDescriptor;

			// Samples rows of the candidate's table. For example, 250 rows give a step of 2 and
			// sample rows 0, 2, …, 248, which is 125 rows; fewer than 200 rows give a step of 1,
			// so every row is read.
			int iHowMany = c.DataSource.Rows.Count;

			// overscan (not all rows)
			int iSteps = System.Math.Max(iHowMany / 100, 1);
			int iRow = 0;

			int iScore = 0;

			// Not a convertible type...
			if (!TypeHelpers.MatchType(pdCandidate.PropertyType, typeof(System.IConvertible)))
				return -20000;
			// Not a string type: meh
			if (c.DataType != typeof(string))
				return -10000;

			// clearly preferred
			foreach (string strPreferredName in localizedTextPreferredNameColumnNames.Value.Split(';'))
			{
				if (c.Name.Equals(strPreferredName, System.StringComparison.CurrentCultureIgnoreCase))
					iScore += 500;
			}

			// determine values
			Dictionary<object, string> namesByKey = new Dictionary<object, string>();
			// For each sampled key the first name is kept. Each later row with the same key but a
			// different name costs 100, so a column whose names vary within one key scores low.
			while (iRow < iHowMany)
			{
				object oRow = c.DataSource.Rows[iRow];
				iRow += iSteps;

				object oKeyVal = pdKey.GetValue(oRow);
				string strNameVal = pdCandidate.GetValue(oRow) as string; // we know it to be string

				if (strNameVal != null && oKeyVal != null)
				{
					string strExistingName;
					if (namesByKey.TryGetValue(oKeyVal, out strExistingName))
					{
						if (!object.Equals(strExistingName, strNameVal))
						{
							iScore -= 100; // may be keyed-value, but not really any good as name...
						}
					}
					else
					{
						namesByKey[oKeyVal] = strNameVal;
					}
				}
			}

			// duplicates value assignments
			object oLastValue = null;
			// Sorting puts equal names next to each other, so each repeat is found by comparing
			// with the previous one. Both the sort and object.Equals respect case. For
			// example, "Nord", "Nord", "nord" costs 50 only once.
			foreach (var val in namesByKey.Values.OrderBy(x=>x, System.StringComparer.Ordinal))
			{
				if (object.Equals(oLastValue, val))
				{
					iScore -= 50;
				}
				oLastValue = val;
			}
				return iScore;
		}

		/// <summary>
		/// Scores every column of the table, not only the visible ones, against the selected key
		/// column. Returns null when there is no table or no key.
		/// </summary>
		private Column GetBestNameColForKeyColumn()
		{
			if (SelectedDataSource == null)	// Datenquelle
				return null;

			if (cbColumnKeys.SelectedItem == null)	// Schlüsselspalte
				return null;

			int iBestScore = int.MinValue;
			Column cBest = null;
			foreach (Column col in SelectedDataSource.Columns)
			{
				int iScore = GetBestNameColForKeyColumnScore(col, (Column)cbColumnKeys.SelectedItem);
				if (iScore > iBestScore)
				{
					iBestScore = iScore;
					cBest = col;
				}
			}

			// Rejects every non-string column (-10000 or -20000). It also rejects string columns
			// whose penalties reach -1000, for example ten conflicting key rows at -100 each.
			if (iBestScore <= -1000)
				return null;

			return cBest;
		}

		#endregion
		protected bool UseExternalData()
		{
			return rbMitDaten.Checked;
		}

		#region Startpage asking if datasource available or not

		protected virtual void EnableControls()
		{
			// The column panel is shown only for external data; CanNext and CanFinish are then
			// recomputed in the same way as in FillTables.
			panelGivenDistrictData.Visible = rbMitDaten.Checked;
			CanNext = CanNextAllowed;
			CanFinish = (m_bDefCanFinish && CanNext);
		}

		private void rbMitDaten_CheckedChanged(object sender, System.EventArgs e)
		{
			EnableControls();
		}

		private void rbAccessCopy_CheckedChanged(object sender, System.EventArgs e)
		{
			// Copy is remembered only when view was a real option, so a copy that was forced
			// because view is disabled does not overwrite the stored view preference.
			if (rbAccessCopy.Checked && rbAccessView.Enabled)
				PageAskGivenReference.LastAccessModeView = false;
		}

		private void rbAccessView_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rbAccessView.Checked)
				PageAskGivenReference.LastAccessModeView = true;

		}

		#endregion
		#region DataAdd DropDown

		/// <summary>
		/// A null source is ignored. Otherwise the table list is rebuilt so that it includes the
		/// new source, which is then selected; selecting it refills the column combos.
		/// </summary>
		private void btnCreateDataSource_DataSourceAdded(object sender, TmpDataDropDownButton.DataSourceAddedEventArgs e)
		{
			if (e.DataSource == null)
				return;

			FillTables();
			cbTables.SelectedItem = e.DataSource;
		}
		
		#endregion

		private void labelTabellenspalte_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Builds the controls from resources and wires the handlers: the table, key and name
		/// combos to SelectedItemChanged, three radio buttons to CheckedChanged, and the button to
		/// DataSourceAdded. rbOhneDaten starts checked until OnEnterPage applies the stored choice.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PageAskGivenDistrictData));
			labelTabellenspalte = new Label();
			cbTables = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
			labelSchlüsselspalte = new Label();
			cbColumnKeys = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
			labelBezeichnungsspalte = new Label();
			cbColumnNames = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
			labelFarbvorgabespalte = new Label();
			cbColors = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
			groupBox1 = new GroupBox();
			rbAccessView = new RadioButton();
			rbAccessCopy = new RadioButton();
			rbAccessDirect = new RadioButton();
			btnCreateDataSource = new TmpDataDropDownButton();
			toolTip1 = new ToolTip(components);
			panelGivenDistrictData = new Panel();
			tableLayoutPanel1 = new TableLayoutPanel();
			vorschau1 = new BriveVik.Data.Matching.VorschauDropDown();
			cbColumnWeight = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
			labelGewichtungsspalte = new Label();
			horizontalRuleDaten = new BriveVik.Common.Controls.Boxes.HorizontalRule();
			horizontalRuleSpalten = new BriveVik.Common.Controls.Boxes.HorizontalRule();
			panelBasisentscheidung = new Panel();
			rbOhneDaten = new RadioButton();
			rbMitDaten = new RadioButton();
			labelFragebasisdaten = new BriveVik.Common.Controls.Textfields.FormattableLabel();
			localizedTextPreferredKeyColumnNames = new BriveVik.Common.Controls.Localization.LocalizedText(components);
			localizedTextPreferredNameColumnNames = new BriveVik.Common.Controls.Localization.LocalizedText(components);
			localizedTextPreferredColorColumnNames = new BriveVik.Common.Controls.Localization.LocalizedText(components);
			localizedTextNichtVerfuegbar = new BriveVik.Common.Controls.Localization.LocalizedText(components);
			localizedTextDatenSeparator = new BriveVik.Common.Controls.Localization.LocalizedText(components);
			groupBox1.SuspendLayout();
			panelGivenDistrictData.SuspendLayout();
			tableLayoutPanel1.SuspendLayout();
			panelBasisentscheidung.SuspendLayout();
			SuspendLayout();
			// 
			// labelTabellenspalte
			// 
			resources.ApplyResources(labelTabellenspalte, "labelTabellenspalte");
			labelTabellenspalte.Name = "labelTabellenspalte";
			labelTabellenspalte.Click += new System.EventHandler(labelTabellenspalte_Click);
			// 
			// cbTables
			// 
			resources.ApplyResources(cbTables, "cbTables");
			cbTables.Name = "cbTables";
			cbTables.SelectedItemChanged += new System.EventHandler(cbTables_SelectedIndexChanged);
			// 
			// labelSchlüsselspalte
			// 
			labelSchlüsselspalte.BackColor = Color.Transparent;
			resources.ApplyResources(labelSchlüsselspalte, "labelSchlüsselspalte");
			labelSchlüsselspalte.Name = "labelSchlüsselspalte";
			// 
			// cbColumnKeys
			// 
			resources.ApplyResources(cbColumnKeys, "cbColumnKeys");
			cbColumnKeys.Name = "cbColumnKeys";
			cbColumnKeys.SelectedItemChanged += new System.EventHandler(cbColumnKeys_SelectedIndexChanged);
			// 
			// labelBezeichnungsspalte
			// 
			labelBezeichnungsspalte.BackColor = Color.Transparent;
			resources.ApplyResources(labelBezeichnungsspalte, "labelBezeichnungsspalte");
			labelBezeichnungsspalte.Name = "labelBezeichnungsspalte";
			// 
			// cbColumnNames
			// 
			resources.ApplyResources(cbColumnNames, "cbColumnNames");
			cbColumnNames.Name = "cbColumnNames";
			cbColumnNames.SelectedItemChanged += new System.EventHandler(cbColumnNames_SelectedIndexChanged);
			// 
			// labelFarbvorgabespalte
			// 
			resources.ApplyResources(labelFarbvorgabespalte, "labelFarbvorgabespalte");
			labelFarbvorgabespalte.Name = "labelFarbvorgabespalte";
			// 
			// cbColors
			// 
			resources.ApplyResources(cbColors, "cbColors");
			cbColors.Name = "cbColors";
			// 
			// groupBox1
			// 
			resources.ApplyResources(groupBox1, "groupBox1");
			groupBox1.Controls.Add(rbAccessView);
			groupBox1.Controls.Add(rbAccessCopy);
			groupBox1.Controls.Add(rbAccessDirect);
			groupBox1.Name = "groupBox1";
			groupBox1.TabStop = false;
			// 
			// rbAccessView
			// 
			resources.ApplyResources(rbAccessView, "rbAccessView");
			rbAccessView.AutoEllipsis = true;
			rbAccessView.Name = "rbAccessView";
			rbAccessView.TabStop = true;
			rbAccessView.UseVisualStyleBackColor = true;
			rbAccessView.CheckedChanged += new System.EventHandler(rbAccessView_CheckedChanged);
			// 
			// rbAccessCopy
			// 
			resources.ApplyResources(rbAccessCopy, "rbAccessCopy");
			rbAccessCopy.AutoEllipsis = true;
			rbAccessCopy.Name = "rbAccessCopy";
			rbAccessCopy.TabStop = true;
			rbAccessCopy.UseVisualStyleBackColor = true;
			rbAccessCopy.CheckedChanged += new System.EventHandler(rbAccessCopy_CheckedChanged);
			// 
			// rbAccessDirect
			// 
			resources.ApplyResources(rbAccessDirect, "rbAccessDirect");
			rbAccessDirect.ForeColor = Color.FromArgb(0, 192, 0);
			rbAccessDirect.Name = "rbAccessDirect";
			rbAccessDirect.TabStop = true;
			rbAccessDirect.UseVisualStyleBackColor = true;
			// 
			// btnCreateDataSource
			// 
			resources.ApplyResources(btnCreateDataSource, "btnCreateDataSource");
			btnCreateDataSource.Name = "btnCreateDataSource";
			btnCreateDataSource.Page = this;
			btnCreateDataSource.ShowImportClipboard = false;
			toolTip1.SetToolTip(btnCreateDataSource, resources.GetString("btnCreateDataSource.ToolTip"));
			btnCreateDataSource.DataSourceAdded += new System.EventHandler<TmpDataDropDownButton.DataSourceAddedEventArgs>(btnCreateDataSource_DataSourceAdded);
			// 
			// panelGivenDistrictData
			// 
			panelGivenDistrictData.Controls.Add(tableLayoutPanel1);
			panelGivenDistrictData.Controls.Add(cbColumnWeight);
			panelGivenDistrictData.Controls.Add(labelGewichtungsspalte);
			panelGivenDistrictData.Controls.Add(groupBox1);
			panelGivenDistrictData.Controls.Add(labelSchlüsselspalte);
			panelGivenDistrictData.Controls.Add(cbColors);
			panelGivenDistrictData.Controls.Add(cbColumnKeys);
			panelGivenDistrictData.Controls.Add(labelFarbvorgabespalte);
			panelGivenDistrictData.Controls.Add(labelBezeichnungsspalte);
			panelGivenDistrictData.Controls.Add(cbColumnNames);
			panelGivenDistrictData.Controls.Add(horizontalRuleDaten);
			panelGivenDistrictData.Controls.Add(horizontalRuleSpalten);
			resources.ApplyResources(panelGivenDistrictData, "panelGivenDistrictData");
			panelGivenDistrictData.Name = "panelGivenDistrictData";
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
			tableLayoutPanel1.Controls.Add(labelTabellenspalte, 0, 0);
			tableLayoutPanel1.Controls.Add(cbTables, 1, 0);
			tableLayoutPanel1.Controls.Add(btnCreateDataSource, 2, 0);
			tableLayoutPanel1.Controls.Add(vorschau1, 3, 0);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// vorschau1
			// 
			resources.ApplyResources(vorschau1, "vorschau1");
			vorschau1.Name = "vorschau1";
			// 
			// cbColumnWeight
			// 
			resources.ApplyResources(cbColumnWeight, "cbColumnWeight");
			cbColumnWeight.Name = "cbColumnWeight";
			// 
			// labelGewichtungsspalte
			// 
			resources.ApplyResources(labelGewichtungsspalte, "labelGewichtungsspalte");
			labelGewichtungsspalte.Name = "labelGewichtungsspalte";
			// 
			// horizontalRuleDaten
			// 
			resources.ApplyResources(horizontalRuleDaten, "horizontalRuleDaten");
			horizontalRuleDaten.Name = "horizontalRuleDaten";
			// 
			// horizontalRuleSpalten
			// 
			resources.ApplyResources(horizontalRuleSpalten, "horizontalRuleSpalten");
			horizontalRuleSpalten.Name = "horizontalRuleSpalten";
			// 
			// panelBasisentscheidung
			// 
			panelBasisentscheidung.Controls.Add(rbOhneDaten);
			panelBasisentscheidung.Controls.Add(rbMitDaten);
			panelBasisentscheidung.Controls.Add(labelFragebasisdaten);
			resources.ApplyResources(panelBasisentscheidung, "panelBasisentscheidung");
			panelBasisentscheidung.Name = "panelBasisentscheidung";
			// 
			// rbOhneDaten
			// 
			resources.ApplyResources(rbOhneDaten, "rbOhneDaten");
			rbOhneDaten.Checked = true;
			rbOhneDaten.Name = "rbOhneDaten";
			rbOhneDaten.TabStop = true;
			rbOhneDaten.UseVisualStyleBackColor = true;
			// 
			// rbMitDaten
			// 
			resources.ApplyResources(rbMitDaten, "rbMitDaten");
			rbMitDaten.Name = "rbMitDaten";
			rbMitDaten.UseVisualStyleBackColor = true;
			rbMitDaten.CheckedChanged += new System.EventHandler(rbMitDaten_CheckedChanged);
			// 
			// labelFragebasisdaten
			// 
			resources.ApplyResources(labelFragebasisdaten, "labelFragebasisdaten");
			labelFragebasisdaten.Name = "labelFragebasisdaten";
			// 
			// localizedTexts
			// 
			resources.ApplyResources(localizedTextPreferredKeyColumnNames, "localizedTextPreferredKeyColumnNames");
			resources.ApplyResources(localizedTextPreferredNameColumnNames, "localizedTextPreferredNameColumnNames");
			resources.ApplyResources(localizedTextPreferredColorColumnNames, "localizedTextPreferredColorColumnNames");
			resources.ApplyResources(localizedTextNichtVerfuegbar, "localizedTextNichtVerfuegbar");
			resources.ApplyResources(localizedTextDatenSeparator, "localizedTextDatenSeparator");
			// 
			// PageAskGivenDistrictData
			// 
			resources.ApplyResources(this, "$this");
			Controls.Add(panelGivenDistrictData);
			Controls.Add(panelBasisentscheidung);
			LtHelpProviderEntry = "PageAskGivenDistrictData";
			Name = "PageAskGivenDistrictData";
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			panelGivenDistrictData.ResumeLayout(false);
			panelGivenDistrictData.PerformLayout();
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			panelBasisentscheidung.ResumeLayout(false);
			panelBasisentscheidung.PerformLayout();
			ResumeLayout(false);
		}

		#endregion
	}
}
