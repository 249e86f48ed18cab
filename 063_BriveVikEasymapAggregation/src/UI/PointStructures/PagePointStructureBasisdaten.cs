/*
 * Wizard page where the user picks a data source table for a point structure, then a unique key
 * column and a name column from it, and chooses between using the table directly or copying it.
 * OnEnterPage fills the combo boxes from Properties, and choosing a table in
 * cbTables_SelectedItemChanged refills both column combos. That handler preselects the first key
 * column and the best-scored name column, updates the preview and settles the access mode.
 * OnCheckCanExitPage checks the table and key column, and OnExitPage writes the choices back to
 * Properties. The temporary table manager's DataSourceAdded event reloads the table list from the
 * document and selects the new source.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Common.Utilities;
using BriveVik.Data.Common;
using BriveVik.Data.List;
using BriveVik.Easymap.Aggregation.Factories.PointStructures;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Dialogs.TemporaryTableImport;
using BriveVik.Easymap.Aggregation;
using BriveVik.Maps.Providers;
using BriveVik.Common.Controls.Localization;

namespace BriveVik.Easymap.Aggregation.UI.PointStructures
{
    internal class PagePointStructureBasisdaten : PagePointStructure
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
#pragma warning disable RCS1169 // Make field read-only.
        private System.ComponentModel.IContainer components;
#pragma warning restore RCS1169 // Make field read-only.

        private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbKeyColumn;
        private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbNameColumn;
        protected System.Windows.Forms.GroupBox groupBoxDatenzugriff;
        protected System.Windows.Forms.RadioButton rbAccessView;
        protected System.Windows.Forms.RadioButton rbAccessCopy;
        private InsertTempDataTableButton insertTempDataTableButton1;
        private TemporaryTableManager temporaryTableManager1;
        protected System.Windows.Forms.Label labelTabellenspalte;
        protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbTables;
        protected BriveVik.Common.Controls.Textfields.FormattableLabel labelSchlüsselspalte;
        protected BriveVik.Common.Controls.Textfields.FormattableLabel labelBezeichnungsspalte;
        private BriveVik.Common.Controls.Textfields.HintPanel panelHinweis;
        private BriveVik.Data.Matching.VorschauDropDown vorschau1;
        /// <summary>
        /// Semicolon-separated column names; an exact case-insensitive name match adds 500 to a
        /// column's score in GetNameColScore.
        /// </summary>
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextPreferredNameColumnNames;
        private BriveVik.Common.Controls.Localization.LocalizedText locTextTabelleUngueltig;
        private BriveVik.Common.Controls.Localization.LocalizedText locTextNummernspalteUngueltig;
        /// <summary>
        /// Shows the "no suitable key column" message next to cbTables; a null message clears it.
        /// </summary>
        private BriveVik.Common.Controls.HighDPI.ErrorProvider errorProvider1;
        private BriveVik.Common.Controls.Localization.LocalizedText locTextTabHatKeineGeeigneteSchluesselspalte;

        public PagePointStructureBasisdaten()
        {
            InitializeComponent();
            TraceHelper.Assert(AutoScaleMode == DefaultAutoScaleMode, false);

            panelHinweis.Visible = false;
            // The page starts with CanFinish false, so the wizard is not finished from here.
            CanFinish = false;

            this.ApplyAutoScaleModeFont(typeof(PagePointStructureBasisdaten));
        }

        public TemporaryTableManager TemporaryTableManager
        {
            get { return this.temporaryTableManager1; }
        }

        protected override void OnDocumentChanged()
        {
            base.OnDocumentChanged();

            // The manager shares the page's document, whose DataSources list the DataSourceAdded
            // handler reloads into cbTables.
            this.temporaryTableManager1.Document = Document;
        }

        #region IDataSources holen

        private IEnumerable<object> AvailableDataSources
        {
            get { return EMPointStructureFactory.GetAvailableDataSources(Document); }
        }

        #endregion IDataSources holen

        #region Eigene Eingaben

        protected override void OnEnterPage()
        {
            base.OnEnterPage();
            // Entering the page requires both a document and properties; without them the page
            // cannot be filled.
            if (Document == null || this.Properties == null) throw new InvalidOperationException();

            using (new System.Windows.Forms.PleaseWait(this))
            {
                this.cbTables.Descriptor = Easymap.App.UIDescriptors.TableUIDescriptor.Default;
                this.cbTables.DataSource = AvailableDataSources;
                // The column combos are filled after the table is selected, so the stored key and
                // name columns override any defaults cbTables_SelectedItemChanged may have chosen
                // if it ran.
                this.cbTables.SelectedItem = this.Properties.DataSourceProvider;

                if (Properties.DataSource != null)
                {
                    this.cbKeyColumn.DataSource = Properties.DataSource.VisibleConvertibleUniqueColumns();
                    this.cbKeyColumn.SelectedItem = Properties.DataSource.Columns[Properties.KeyColumnName];

                    this.cbNameColumn.DataSource = Properties.DataSource.VisibleConvertibleColumns().GetOrdered();
                    // GetBestNameColumn returns null when cbNameColumn already has a selection,
                    // and it scores the columns of cbTables' current item rather than
                    // Properties.DataSource.
                    this.cbNameColumn.SelectedItem = Properties.NameColumnName != null
                                                         ? Properties.DataSource.Columns[Properties.NameColumnName]
                                                         : GetBestNameColumn();
                }

                rbAccessView.Checked = Properties.DataAccessMode == EMPointStructureFactory.InitProperties.DataAccessModes.UseTable;
                rbAccessCopy.Checked = Properties.DataAccessMode == EMPointStructureFactory.InitProperties.DataAccessModes.CopyTable;

                // Runs after the radio buttons are set, so a stored UseTable mode is replaced by
                // copy when viewing is not allowed.
                EnableDataSourceDependentControls();

                labelSchlüsselspalte.SetParameters(Properties.PluralEntityName);
                labelBezeichnungsspalte.SetParameters(Properties.PluralEntityName);
            }
        }

        protected override bool OnCheckCanExitPage(bool allowUI)
        {
            // The selected item's typed list must be an IDataSource; otherwise leaving is refused,
            // with a message only when allowUI is true.
            var dt = SelectedDataSource.GetTypedList() as IDataSource;
            if (dt == null)
            {
                if (allowUI) MessageBox.Show(this.locTextTabelleUngueltig.Value);
                return false;
            }

            // The key column must be selected and still exist by name in the selected table.
            if (this.cbKeyColumn.SelectedItem == null
                || !dt.Columns.Contains(((BriveVik.Data.Common.Column)this.cbKeyColumn.SelectedItem).Name))
            {
                if (allowUI) MessageBox.Show(this.locTextNummernspalteUngueltig.Value);
                return false;
            }

            return base.OnCheckCanExitPage(allowUI);
        }

        protected override void OnExitPage()
        {
            base.OnExitPage();

            if (Document == null || this.Properties == null) throw new InvalidOperationException();

            var dds = cbTables.SelectedItem;
            // OnCheckCanExitPage does not test for a null table, so this is the guard if the page
            // is left without a selection.
            if (dds == null) throw new Exception("***Keine Tabelle gewählt.");

            Properties.DataSourceProvider = dds;

            // Column names are only overwritten when a column is selected, so an empty combo keeps
            // the previous name in Properties.
            if (cbKeyColumn.SelectedItem != null) Properties.KeyColumnName = ((BriveVik.Data.Common.Column)cbKeyColumn.SelectedItem).Name;
            if (cbNameColumn.SelectedItem != null) Properties.NameColumnName = ((BriveVik.Data.Common.Column)cbNameColumn.SelectedItem).Name;

            // Defaults to UseTable and switches to CopyTable only when the copy radio button is
            // checked.
            Properties.DataAccessMode = EMPointStructureFactory.InitProperties.DataAccessModes.UseTable;
            if (rbAccessCopy.Checked) Properties.DataAccessMode = EMPointStructureFactory.InitProperties.DataAccessModes.CopyTable;
        }

        protected object SelectedDataSource
        {
            get { return cbTables.SelectedItem; }
        }

        /// <summary>
        /// Datenquelle ist verknüpft
        /// </summary>
        private bool IsSelectedDataSourceVerknuepft()
        {
            // True only for an EMDataSource whose PersistData is false; any other source type
            // gives false.
            return SelectedDataSource is EMDataSource emds && !emds.PersistData;
        }

        /// <summary>
        /// Bei Describe Changes keine Verknüpfung zulässig
        /// </summary>
        private bool ViewAllowed
        {
            get
            {
                // Viewing is allowed only with UpdateMode None and a source that passes
                // IsSelectedDataSourceVerknuepft.
                if (Properties.UpdateMode != EMPointStructureFactory.InitProperties.UpdateModes.None) return false;

                return IsSelectedDataSourceVerknuepft();
            }
        }

        /// <summary>
        /// Prefers the view for such non-persisted sources unless rbAccessView is currently
        /// disabled. In cbTables_SelectedItemChanged this runs before
        /// EnableDataSourceDependentControls recomputes that enabled state.
        /// </summary>
        private void SelectBestDataAccessMode()
        {
            bool useView = IsSelectedDataSourceVerknuepft();

            if (!rbAccessView.Enabled)
            {
                useView = false;
            }

            rbAccessView.Checked = useView;
            rbAccessCopy.Checked = !useView;
        }

        /// <summary>
        /// When viewing is allowed the checked state is left unchanged; otherwise the view option
        /// is disabled and copying is forced.
        /// </summary>
        private void EnableDataSourceDependentControls()
        {
            rbAccessView.Enabled = ViewAllowed;

            if (!rbAccessView.Enabled)
            {
                rbAccessView.Enabled = false;
                rbAccessCopy.Checked = true;
            }
        }

        private void cbTables_SelectedItemChanged(object sender, EventArgs e)
        {
            var id = SelectedDataSource.GetTypedList() as IDataSource;
            // A table without an IDataSource list clears both column combos and leaves the preview
            // and access mode unchanged.
            if (id == null)
            {
                this.cbKeyColumn.DataSource = null;
                this.cbNameColumn.DataSource = null;
                return;
            }

            using (new System.Windows.Forms.PleaseWait(this))
            {
                {
                    this.cbKeyColumn.DataSource = id.VisibleConvertibleUniqueColumns();
                    // The first visible, convertible, unique column becomes the key column; null
                    // if there is none.
                    this.cbKeyColumn.SelectedItem = ((IEnumerable)cbKeyColumn.DataSource).Cast<object>().FirstOrDefault();

                    string errmsg = this.cbKeyColumn.SelectedItem == null ? this.locTextTabHatKeineGeeigneteSchluesselspalte.UnescapedValue : null;

                    this.errorProvider1.SetError(cbTables, errmsg);
                }
                {
                    this.cbNameColumn.DataSource = id.VisibleConvertibleColumns().GetOrdered();

                    // Falls back to the first listed column when GetBestNameColumn returns null.
                    var bestNameColumn = GetBestNameColumn();
                    this.cbNameColumn.SelectedItem = bestNameColumn != null ? bestNameColumn : ((IEnumerable)cbNameColumn.DataSource).Cast<object>().FirstOrDefault();
                }

                this.vorschau1.DataSource = SelectedDataSource;
                SelectBestDataAccessMode();
                EnableDataSourceDependentControls();
            }
        }

        /// <summary>
        /// Non-IConvertible columns score -20000 and non-string columns -10000. Otherwise the score
        /// is 500 per preferred-name match, minus 20 for each of up to 20 sampled values that parse
        /// as a double, plus distinct*1000/rowCount. Example: "Name" matching once, 100 rows, 80
        /// distinct, no numeric samples gives 500 + 800 = 1300.
        /// </summary>
        private int GetNameColScore(Column c)
        {
            var pd = c.PropertyDescriptor;

            int result = 0;

            if (!TypeHelpers.MatchType(pd.PropertyType, typeof(IConvertible)))
            {
                return -20000;
            }

            if (c.DataType != typeof(string))
            {
                return -10_000;
            }

            foreach (var preferred in this.localizedTextPreferredNameColumnNames.Value.Split(';'))
            {
                if (c.Name.Equals(preferred, StringComparison.CurrentCultureIgnoreCase)) result += 500;
            }

            // Samples at most the first 20 values.
            foreach (object o in c.Take(Math.Min(20, c.DataSource.Count)))
            {
                if (double.TryParse(o.ToString(), out _)) result -= 20;
            }

            int distinct = c.Distinct().Count();
            // Integer division, skipped for an empty source to avoid dividing by zero; an
            // all-distinct column adds exactly 1000.
            if (c.DataSource.Count > 0) result += (distinct * 1000) / c.DataSource.Count;

            return result;
        }

        /// <summary>
        /// Returns null when no table is selected, when a name column is already selected, or when
        /// the table has no IDataSource list.
        /// </summary>
        private Column GetBestNameColumn()
        {
            if (this.SelectedDataSource == null) return null;
            if (this.cbNameColumn.SelectedItem != null) return null;

            if (!(SelectedDataSource.GetTypedList() is IDataSource id)) return null;

            // Starting at int.MinValue means any column beats the start value. The strict
            // comparison keeps the first column on a tie, so null is only returned when there are
            // no columns.
            int best = int.MinValue;
            Column result = null;

            foreach (var c in id.VisibleConvertibleColumns())
            {
                int score = GetNameColScore(c);
                if (score > best)
                {
                    best = score;
                    result = c;
                }
            }
            return result;
        }

        #endregion Eigene Eingaben

        private void temporaryTableManager1_DataSourceAdded(object sender, TemporaryTableManager.DataSourceAddedEventArgs e)
        {
            // Reloading from Document.DataSources lists the source the manager just added so it
            // can be selected.
            this.cbTables.DataSource = this.Document.DataSources;
            this.cbTables.SelectedItem = e.DataSource;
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PagePointStructureBasisdaten));
            this.cbKeyColumn = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
            this.cbNameColumn = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
            this.groupBoxDatenzugriff = new System.Windows.Forms.GroupBox();
            this.rbAccessView = new System.Windows.Forms.RadioButton();
            this.rbAccessCopy = new System.Windows.Forms.RadioButton();
            this.insertTempDataTableButton1 = new BriveVik.Easymap.App.Dialogs.TemporaryTableImport.InsertTempDataTableButton();
            this.temporaryTableManager1 = new BriveVik.Easymap.App.Dialogs.TemporaryTableImport.TemporaryTableManager(this.components);
            this.labelTabellenspalte = new System.Windows.Forms.Label();
            this.cbTables = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
            this.labelSchlüsselspalte = new BriveVik.Common.Controls.Textfields.FormattableLabel();
            this.labelBezeichnungsspalte = new BriveVik.Common.Controls.Textfields.FormattableLabel();
            this.panelHinweis = new BriveVik.Common.Controls.Textfields.HintPanel();
            this.vorschau1 = new BriveVik.Data.Matching.VorschauDropDown();
            this.localizedTextPreferredNameColumnNames = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.locTextTabelleUngueltig = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.locTextNummernspalteUngueltig = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.errorProvider1 = new BriveVik.Common.Controls.HighDPI.ErrorProvider(this.components);
            this.locTextTabHatKeineGeeigneteSchluesselspalte = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.groupBoxDatenzugriff.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // cbKeyColumn
            // 
            resources.ApplyResources(this.cbKeyColumn, "cbKeyColumn");
            this.cbKeyColumn.Name = "cbKeyColumn";
            // 
            // cbNameColumn
            // 
            resources.ApplyResources(this.cbNameColumn, "cbNameColumn");
            this.cbNameColumn.Name = "cbNameColumn";
            // 
            // groupBoxDatenzugriff
            // 
            resources.ApplyResources(this.groupBoxDatenzugriff, "groupBoxDatenzugriff");
            this.groupBoxDatenzugriff.Controls.Add(this.rbAccessView);
            this.groupBoxDatenzugriff.Controls.Add(this.rbAccessCopy);
            this.groupBoxDatenzugriff.Name = "groupBoxDatenzugriff";
            this.groupBoxDatenzugriff.TabStop = false;
            // 
            // rbAccessView
            // 
            resources.ApplyResources(this.rbAccessView, "rbAccessView");
            this.rbAccessView.AutoEllipsis = true;
            this.rbAccessView.Name = "rbAccessView";
            this.rbAccessView.TabStop = true;
            this.rbAccessView.UseVisualStyleBackColor = true;
            // 
            // rbAccessCopy
            // 
            resources.ApplyResources(this.rbAccessCopy, "rbAccessCopy");
            this.rbAccessCopy.Name = "rbAccessCopy";
            this.rbAccessCopy.TabStop = true;
            this.rbAccessCopy.UseVisualStyleBackColor = true;
            // 
            // insertTempDataTableButton1
            // 
            resources.ApplyResources(this.insertTempDataTableButton1, "insertTempDataTableButton1");
            this.insertTempDataTableButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.insertTempDataTableButton1.Name = "insertTempDataTableButton1";
            this.temporaryTableManager1.InsertTempDataTableButton = this.insertTempDataTableButton1;
            this.temporaryTableManager1.DataSourceAdded += new System.EventHandler<BriveVik.Easymap.App.Dialogs.TemporaryTableImport.TemporaryTableManager.DataSourceAddedEventArgs>(this.temporaryTableManager1_DataSourceAdded);
            // 
            // labelTabellenspalte
            // 
            resources.ApplyResources(this.labelTabellenspalte, "labelTabellenspalte");
            this.labelTabellenspalte.Name = "labelTabellenspalte";
            // 
            // cbTables
            // 
            resources.ApplyResources(this.cbTables, "cbTables");
            this.cbTables.Name = "cbTables";
            this.cbTables.SelectedItemChanged += new System.EventHandler(this.cbTables_SelectedItemChanged);
            // 
            // labelSchlüsselspalte
            // 
            resources.ApplyResources(this.labelSchlüsselspalte, "labelSchlüsselspalte");
            this.labelSchlüsselspalte.BackColor = System.Drawing.Color.Transparent;
            this.labelSchlüsselspalte.Name = "labelSchlüsselspalte";
            // 
            // labelBezeichnungsspalte
            // 
            this.labelBezeichnungsspalte.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelBezeichnungsspalte, "labelBezeichnungsspalte");
            this.labelBezeichnungsspalte.Name = "labelBezeichnungsspalte";
            // 
            // panelHinweis
            // 
            resources.ApplyResources(this.panelHinweis, "panelHinweis");
            this.panelHinweis.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.panelHinweis.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelHinweis.Name = "panelHinweis";
            // 
            // vorschau1
            // 
            resources.ApplyResources(this.vorschau1, "vorschau1");
            this.vorschau1.Name = "vorschau1";
            // 
            // localizedTextPreferredNameColumnNames
            // 
            resources.ApplyResources(this.localizedTextPreferredNameColumnNames, "localizedTextPreferredNameColumnNames");
            // 
            // locTextTabelleUngueltig
            // 
            resources.ApplyResources(this.locTextTabelleUngueltig, "locTextTabelleUngueltig");
            // 
            // locTextNummernspalteUngueltig
            // 
            resources.ApplyResources(this.locTextNummernspalteUngueltig, "locTextNummernspalteUngueltig");
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // locTextTabHatKeineGeeigneteSchluesselspalte
            // 
            resources.ApplyResources(this.locTextTabHatKeineGeeigneteSchluesselspalte, "locTextTabHatKeineGeeigneteSchluesselspalte");
            // 
            // this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.vorschau1);
            this.Controls.Add(this.panelHinweis);
            this.Controls.Add(this.labelSchlüsselspalte);
            this.Controls.Add(this.labelBezeichnungsspalte);
            this.Controls.Add(this.labelTabellenspalte);
            this.Controls.Add(this.cbTables);
            this.Controls.Add(this.insertTempDataTableButton1);
            this.Controls.Add(this.groupBoxDatenzugriff);
            this.Controls.Add(this.cbNameColumn);
            this.Controls.Add(this.cbKeyColumn);
            this.LtHelpProviderEntry = "PagePointStructureBasisdaten";
            this.MinimumSize = new System.Drawing.Size(0, 353);
            this.Name = "PagePointStructureBasisdaten";
            this.groupBoxDatenzugriff.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
