/*
 * Edits the DataFilterIterationController of an EMReportComponent. The user picks a table and then
 * one of two filter types: an auto filter, which is a KlassifizierteFilterValueCollection whose
 * Klassifizierung is generated from one column, or a list of typed filter expressions kept in a
 * ListValueCollection and edited in a grid. Document must be set before Report. Setting Report
 * first seeds the controller if it has no collection, then loads a serialized clone into the
 * page's working collections. User edits change only those working copies and a modified flag, and
 * OnPageApply writes the table, a clone of the chosen collection and the IncludeWholeMap mode
 * back. The BeginInit/EndInit nesting counter stops change handling during bulk updates, and the
 * outermost EndInit recomputes the class preview.
 */
namespace BriveVik.Easymap.App.Reporting.UI
{
    using BriveVik.Classify;
    using BriveVik.Classify.WinForms.UI;
    using BriveVik.Common.ComponentModel;
    using BriveVik.Common.Controls;
    using BriveVik.Common.Controls.Boxes;
    using BriveVik.Common.Controls.Containers;
    using BriveVik.Common.Controls.DataGridView;
    using BriveVik.Common.Controls.Localization;
    using BriveVik.Common.Controls.PropertyEditors;
    using BriveVik.Common.Controls.UIElements;
    using BriveVik.Common.Controls.Wizard;
    using BriveVik.Common.Graphics;
    using BriveVik.Common.Help;
    using BriveVik.Common.UIElements;
    using BriveVik.Common.Xml;
    using BriveVik.Data.Common;
    using BriveVik.Data.Common.Interfaces;
    using BriveVik.Data.Common.Scripting;
    using BriveVik.Data.Common.UI;
    using BriveVik.Data.Matching;
    using BriveVik.Drawing.Winforms;
    using BriveVik.Easymap.App.Doc;
    using BriveVik.Easymap.App.Reporting.IterationController;
    using BriveVik.Easymap.App.Reporting.IterationController.FilterValueCollections;
    using BriveVik.Maps.Analysis.LegendComponents.Internal;
    using BriveVik.Maps.Analysis.Layers;
    using BriveVik.WindowlessComponents;
    using BriveVik.WindowlessComponents.Special.Predefined;
    using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;
    using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers.FilterValueCollections;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using IterationController_Resources = BriveVik.Easymap.App.Reporting.IterationController.IterationController_Resources;

    [LTHelp("Filterreport")]
    public partial class PageDataFilterIterationController : WizardPage, IReportPage, ISupportInitialize, IMinimumSizeEx
    {
        /// <summary>
        /// Set at the start of Dispose so the Report and Document setters and RecalcPreview skip
        /// their refresh work while the page is torn down.
        /// </summary>
        bool _disposing = false;
        /// <summary>
        /// Set by SetFilterDetailsModified outside initialization and cleared in OnPageApply;
        /// InternalIsModified reads it alongside the table and include-unfiltered comparisons.
        /// </summary>
        bool _filterDetailsModified = false;
        EMReportComponent m_report;
        DataFilterIterationController m_dfc;
        /// <summary>
        /// Records the controller's data source at the moment its collection was loaded into the
        /// page.
        /// </summary>
        object filterValueCollectionValidForDataSource = null;
        /// <summary>
        /// Nonzero while OnPageApply writes to the controller, so m_report_Changed ignores Changed
        /// events raised by those writes.
        /// </summary>
        int nIgnoreChanged = 0;
        EMDocument m_doc;
        /// <summary>
        /// Raised around code-driven GenMode assignments so
        /// settingsGridComboboxItemGenMode_PropertyValueChanged returns at once instead of
        /// recalculating.
        /// </summary>
        private int m_nAutoUpdateGenMode;
        /// <summary>
        /// Raised around code-driven class-count assignments so the count field's change handler
        /// returns without recalculating.
        /// </summary>
        private int m_nAutoUpdateAnzahlKlassen;

        /// <summary>
        /// Tells UpdateCurrentKlassifizierteFilterValueCollection when to rewrite class labels:
        /// Immer on every update, Nie never, AnzahlKlassenUnterschiedlich only when the number of
        /// classes changed. Labels are left alone whenever the final mode is
        /// GenModes.Benutzerdefiniert.
        /// </summary>
        enum UpdateKlassennamenOptions
        {
            Immer,
            Nie,
            AnzahlKlassenUnterschiedlich,
        }

        public PageDataFilterIterationController()
        {
            InitializeComponent();
            dataGridView1.DefaultDataError();
            ApplyPageHelpKeyword = true;
            // Tabs stay visible in the designer only; at run time
            // settingsGridItemFiltertyp_PropertyValueChanged switches the cards.
            if (!DesignMode)
            {
                cardLayoutPanel1.HideTabs();
            }
            // The init bracket keeps the assignments below from triggering recalculation; the
            // EndInit in the finally block runs RecalcPreview once setup is done.
            BeginInit();
            try
            {
                settingsGridComboboxItemGenMode.Converter = GenModesTypeConverter.Instance;
                // Keeps the GenMode change handler from acting on the initial value.
                m_nAutoUpdateGenMode++;
                settingsGridComboboxItemGenMode.PropertyValue = GenModes.Benutzerdefiniert;
                m_nAutoUpdateGenMode--;
                settingsGridItemIncludeUngefiltert.Converter = BriveVik.Common.TypeConverter.BoolDefaultTypeConverter.Instance;
                settingsGridItemIncludeUngefiltert.PropertyValue = false;
                // The table and column items share one converter and one editor instance.
                UITypeDescriptorEditServiceConverter c = new UITypeDescriptorEditServiceConverter();
                var e = new BriveVik.Common.Controls.TypeEditors.UITypeDescriptorEditor();
                settingsGridComboboxItemDatenspalte.Converter = c;
                settingsGridComboboxItemDatenspalte.Editor = e;
                settingsGridComboboxItemTabelle.Converter = c;
                settingsGridComboboxItemTabelle.Editor = e;

                panelWarnungKeinEffekt.Visible = false;
                // Replaces the designer maximum of 100 with the configured KlassifizierungDefaults
                // limit, which UpdateCurrentKlassifizierteFilterValueCollection also enforces.
                settingsGridCountItemAnzahlKlassen.MaximumValue= KlassifizierungDefaults.Current.MaxKlassen;
                // Both working collections start out non-null, so handlers that dereference them
                // work before a report is set.
                CurrentKlassifizierteFilterValueCollection = new KlassifizierteFilterValueCollection();
                CurrentListValueCollection = new ListValueCollection();

                // The Klassen list grid gets its own context menu without cut and paste; it is
                // created with components, so it is disposed together with the page.
                var dataGridViewContextMenu = new DataGridViewContextMenu(components);
                dataGridViewContextMenu.ShowCutPaste = false;
                editKlassenList1.DataGridView.ContextMenuStrip = dataGridViewContextMenu;
            }
            finally
            {
                EndInit();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Setting the flag first makes Report = null unhook the Changed handler and skip
            // RecalcPreview, and makes Document = null skip refilling the table list.
            _disposing = true;
            Report = null;
            Document = null;
            // Detaches from the Klassifizierung that is currently monitored.
            EndMonitorKlassifizierung();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            dataGridView1.ScaleControl(factor, true);
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            if (AutoSize)
            {
                return this.GetPreferredAutoSize();
            }
            // Without AutoSize, the size is computed from a fixed 720 by 390 base and the proposed
            // size.
            return this.CalcPreferredSizeFixed(720, 390, proposedSize);
        }

        Size IMinimumSizeEx.GetScrollFreeMinimumSize()
        {
            var ret = this.CalcScrollFreeMinimumSizeFromChilds();
            return ret;
        }

        protected override void OnPageActivating()
        {
            base.OnPageActivating();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Ignored during initialization, so loading values into the controls does not mark the
        /// page dirty.
        /// </summary>
        private void SetFilterDetailsModified()
        {
            if (Initializing)
            {
                return;
            }
            _filterDetailsModified = true;
            RaiseHasModificationsChanged();
        }

        /// <summary>
        /// The page counts as modified when the selected table is a different object from the
        /// controller's data source, when the include-unfiltered checkbox disagrees with
        /// IncludeWholeMap, or when filter details were flagged.
        /// </summary>
        protected override bool InternalIsModified()
        {
            if (m_dfc == null)
            {
                return false;
            }
            if (m_dfc.DataSource != CurrentTable)
            {
                return true;
            }
            
            // The boxed checkbox value is compared with the mode as a bool; for example, mode
            // ForAllPages with the box checked gives Equals(false, true), which counts as a
            // change.
            if (!Object.Equals(m_dfc.IncludeWholeMap == IncludeWholeMapModes.IncludeWholeMap, settingsGridItemIncludeUngefiltert.PropertyValue))
            {
                return true;
            }

            if (_filterDetailsModified)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false when no controller is bound. Otherwise it writes every setting back while
        /// nIgnoreChanged mutes the report's Changed events.
        /// </summary>
        protected override bool OnPageApply(ApplyReasons r)
        {
            if (m_dfc == null)
            {
                return false;
            }
            nIgnoreChanged++;
            try
            { 
                m_dfc.DataSource = CurrentTable;
                // Cleared before the collection is rebuilt, so a distribution change detected
                // during the rebuild sets the flag again.
                _filterDetailsModified = false;
                // Only the collection for the selected filter type is written; the other working
                // collection is left as it is.
                if (UseAutoFilter())
                {
                    ApplyKlassifizierungController();
                }
                else
                {
                    ApplyUserDefController();
                }
                // A checked box gives IncludeWholeMap; unchecked or null gives ForAllPages.
                m_dfc.IncludeWholeMap = Object.Equals(settingsGridItemIncludeUngefiltert.PropertyValue, true) ? IncludeWholeMapModes.IncludeWholeMap : IncludeWholeMapModes.ForAllPages;
            }
            finally
            {
                nIgnoreChanged--;
            }
            return base.OnPageApply(r);
        }

        /// <summary>
        /// Working copy for the auto filter. It holds a serialized clone of the controller's
        /// collection, so edits reach the controller only through OnPageApply.
        /// </summary>
        KlassifizierteFilterValueCollection CurrentKlassifizierteFilterValueCollection
        {
            get;
            set;
        }

        /// <summary>
        /// Working copy for the user-defined expression list; like the auto-filter copy, it reaches
        /// the controller only as a clone on apply.
        /// </summary>
        ListValueCollection CurrentListValueCollection
        {
            get;
            set;
        }

        public EMReportComponent Report
        {
            get { return m_report; }
            set
            {
                // A non-null report is rejected until Document is set, because InitReport takes
                // its default data source from DataSourceAlleEnumerator, which the Document setter
                // fills.
                if (value != null && Document == null && !_disposing)
                {
                    throw new InvalidOperationException("589579252: Zuerst muss das Dokument gesetzt werden.");
                }

                if (m_report != null)
                {
                    m_report.Changed -= new LTComponentChangedEventHandler(m_report_Changed);
                }
                m_report = value;
                // m_dfc stays null when the report's iteration controller is not a
                // DataFilterIterationController.
                m_dfc = null;
                if (m_report != null)
                {
                    m_dfc = m_report.IterationController as DataFilterIterationController;
                    InitReport();
                    // The outer bracket keeps the counter above zero through InitFromReport's own
                    // bracket, so the preview is recomputed once, when this EndInit brings the
                    // counter back to zero.
                    BeginInit();
                    InitFromReport();
                    EndInit();
                    m_report.Changed += new LTComponentChangedEventHandler(m_report_Changed);
                    filterValueCollectionValidForDataSource = m_dfc.DataSource;
                }
                // Also runs when the report is cleared; RecalcPreview returns early while
                // disposing or when no collection or column is available.
                RecalcPreview(UpdateKlassennamenOptions.Nie);
            }
        }

        private void m_report_Changed(object sender, LTComponentChangedEventArgs e)
        {
            // Ignores events raised while OnPageApply is writing to the controller.
            if (nIgnoreChanged > 0)
            {
                return;
            }

            // Only property-change notifications that carry LTComponentPropertyChangedEventArgs
            // get past these checks.
            if (e.Category != BriveVik.Common.ComponentModel.ChangeCategory.PropertyChanged)
            {
                return;
            }
            var e1 = e as LTComponentPropertyChangedEventArgs;
            if (e1 == null)
            {
                return;
            }

            bool equal = false;

            if (!equal)
            {
                return;
            }
            m_dfc = m_report.IterationController as DataFilterIterationController;
            RecalcPreview(UpdateKlassennamenOptions.Nie);
        }

        public EMDocument Document
        {
            get { return m_doc; }
            set
            {
                // The document is stored even during disposal; the table list is rebuilt and the
                // first table selected only when the page is not being disposed.
                m_doc = value;
                if (_disposing)
                {
                    return;
                }
                FillEnumerators();
                // The bracket delays the preview until the selection is set; EndInit then
                // recomputes it.
                BeginInit();
                settingsGridComboboxItemTabelle.PropertyValue = DataSourceAlleEnumerator.Cast<object>().FirstOrDefault();
                EndInit();
            }
        }

        /// <summary>
        /// Null when nothing is selected or when the selected value is not an ILTComponent.
        /// </summary>
        public ILTComponent CurrentTable
        {
            get { return settingsGridComboboxItemTabelle.PropertyValue as ILTComponent; }
        }

        /// <summary>
        /// Builds a cached, sorted list of the selectable tables, so the Tabelle combo and the
        /// default selection do not re-enumerate the document's data sources.
        /// </summary>
        void FillEnumerators()
        {
            var enumerator = EnumDataSources();
            var d = new TypeDescriptionComponentComparer(UIDescriptors.TableUIDescriptor.Default);
            var allSettingsCB = enumerator.Cast<ILTComponent>();
            // The comparer is prepared with the whole set before OrderBy uses it for sorting.
            d.PrepareComparison(allSettingsCB);
            DataSourceAlleEnumerator = allSettingsCB.OrderBy(k => k, d).ToList();
        }

        /// <summary>
        /// Starts empty so ValuesRequested and InitReport work before any document is set.
        /// </summary>
        IEnumerable DataSourceAlleEnumerator = new ILTComponent[0];



        /// <summary>
        /// Lazily yields the document's data sources that implement IFilteredViewSource; with no
        /// document it yields nothing.
        /// </summary>
        IEnumerable EnumDataSources()
        {
            if (Document == null)
            {
                yield break;
            }
            foreach (var o in Document.DataSources)
            {
                if (o is IFilteredViewSource)
                {
                    yield return o;
                }
            }
        }

        /// <summary>
        /// Loads the controller's settings into the controls. It returns without a controller or
        /// without a collection.
        /// </summary>
        private void InitFromReport()
        {
            if (m_dfc?.FilterValueCollection == null)
            {
                return;
            }
            BeginInit();

            // Selecting the table first runs TabelleChanged, which defaults the column and
            // refreshes the preview and warning; the auto-filter branch below then restores the
            // saved column.
            settingsGridComboboxItemTabelle.PropertyValue = m_dfc.DataSource;
            TabelleChanged();

            // Works on a clone so page edits leave the controller's collection untouched until
            // apply. The other working collection keeps its previous contents.
            var clone = m_dfc.FilterValueCollection.CloneBySerialization();
            if (clone is KlassifizierteFilterValueCollection)
            {
                CurrentKlassifizierteFilterValueCollection = (KlassifizierteFilterValueCollection)clone;
                filterValueCollectionValidForDataSource = m_dfc.DataSource;

                settingsGridItemFiltertyp.PropertyValue = localizedTextOptionAutoFilter.Value;

                var allColumns = CurrentTable?.ToDataSource()?.VisibleColumns();
                if (allColumns != null)
                {
                    // Matches the saved column by name among the visible columns; if that column
                    // is hidden or gone, the field becomes null.
                    settingsGridComboboxItemDatenspalte.PropertyValue = allColumns.Where(_c => _c?.Name == CurrentKlassifizierteFilterValueCollection.FilteredDataSourceColumnName).FirstOrDefault();
                }
                
                // While initializing, the GenMode and count handlers skip recalculation; the
                // GenMode handler still sets the count field's read-only state.
                settingsGridComboboxItemGenMode.PropertyValue = CurrentKlassifizierteFilterValueCollection.Klassifizierung.LastGenMode;
                settingsGridCountItemAnzahlKlassen.IntegerPropertyValue = CurrentKlassifizierteFilterValueCollection.PreferredPageCount;
            }
            else if (clone is ListValueCollection)
            {
                // Assigning the user-filter option does not rebuild the grid by itself, so
                // RefillFilterList loads the expressions explicitly.
                CurrentListValueCollection = (ListValueCollection)clone;
                settingsGridItemFiltertyp.PropertyValue = localizedTextOptionUserFilter.Value;
                RefillFilterList();
            }

            settingsGridItemIncludeUngefiltert.PropertyValue = m_dfc.IncludeWholeMap == IncludeWholeMapModes.IncludeWholeMap;
            EndInit();
            // Subscribes to the Klassifizierung of the freshly cloned collection, so later changes
            // to it mark the page modified.
            BeginMonitorKlassifizierung();
        }

        /// <summary>
        /// Seeds a newly created controller. A missing data source becomes the first selectable
        /// table, or null if there is none. A missing collection becomes an auto filter on the
        /// preferred column.
        /// </summary>
        private void InitReport()
        {
            if (m_dfc == null)
            {
                return;
            }
            if (m_dfc.DataSource == null)
            {
                m_dfc.DataSource = DataSourceAlleEnumerator.Cast<object>().FirstOrDefault() as ILTComponent;
            }

            // An existing collection is kept as it is; only the data source default above applies
            // to it.
            if (m_dfc.FilterValueCollection != null)
            {
                return;
            }

            var dataSource = m_dfc?.DataSource?.ToDataSource();
            // Without a convertible data source the collection stays null, and InitFromReport then
            // returns early.
            if (dataSource == null)
            {
                return;
            }
            var collection = new KlassifizierteFilterValueCollection();
            // With no usable column, an empty KlassifizierteFilterValueCollection is stored, with
            // no column name and no generated classes.
            Column c = GetPreferredMerkmalColumn(dataSource.Columns);
            if (c != null)
            {
                collection.FilteredDataSourceColumnName = c.Name;
                collection.Klassifizierung.GenWithMode(collection.PreferredPageCount, c, GetPreferredGenMode(c));
                UpdateKlassennamen(collection.Klassifizierung, c.Caption);
            }
            m_dfc.FilterValueCollection = collection;
        }

        private void cbTables_SelectedItemChanged(object sender, EventArgs e)
        {
        }

        private void cbColumn_SelectedItemChanged(object sender, EventArgs e)
        {
        }

        private void cbGenMode_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void nudAnzahlKlassen_ValueChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Switches to GenModes.Benutzerdefiniert first, so the deletions below are not overwritten
        /// by regenerating the classes.
        /// </summary>
        private void editKlassenList1_RemoveSelectedWerteklassen(object sender, EventArgs e)
        {
            var mode = (GenModes)settingsGridComboboxItemGenMode.PropertyValue;
            if (mode != GenModes.Benutzerdefiniert)
            {
                settingsGridComboboxItemGenMode.PropertyValue = GenModes.Benutzerdefiniert;
                UpdateCurrentKlassifizierteFilterValueCollection(UpdateKlassennamenOptions.Nie);
            }

            Klassifizierung k = CurrentKlassifizierteFilterValueCollection.Klassifizierung;
            // Uses grid row indices directly as Klasse indices, sorted in ascending order.
            int[] rows = editKlassenList1.DataGridView.SelectedRows.Cast<DataGridViewRow>().Select(_r => _r.Index).OrderBy(_i => _i).ToArray();
            // Deletes from the highest index down so earlier deletions do not shift indices still
            // pending; for rows 1 and 3, Klasse 3 goes first, then Klasse 1.
            for (int i = rows.Length - 1; i >= 0; i--)
            {
                var index = rows[i];
                k.DeleteKlasse(index);
            }
            // Syncs the count field with the remaining number of classes before the preview is
            // refreshed.
            settingsGridCountItemAnzahlKlassen.IntegerPropertyValue = k.Klassen.Count;
            RecalcPreview(UpdateKlassennamenOptions.Nie);
        }

        /// <summary>
        /// A hand-edited class list switches to GenModes.Benutzerdefiniert, so later updates keep
        /// the edited classes instead of regenerating them.
        /// </summary>
        private void editKlassenList1_ManuallyEditedKlassenliste(object sender, EventArgs e)
        {
            settingsGridComboboxItemGenMode.PropertyValue = GenModes.Benutzerdefiniert;
            UpdateCurrentKlassifizierteFilterValueCollection(UpdateKlassennamenOptions.Nie);
        }

        private void ManuallyEditedKlassenliste(object sender, EventArgs e)
        {
            settingsGridComboboxItemGenMode.PropertyValue = GenModes.Benutzerdefiniert;
        }

        private void filterBaseTypeChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// RowsAdded then gives the new row a default caption.
        /// </summary>
        private void toolStripButtonAdd_Click(object sender, EventArgs e)
        {
            dataGridView1.Rows.Add();
        }

        /// <summary>
        /// Only selected rows are removed. The scan runs backwards so RemoveAt does not shift rows
        /// still to be visited, and the new-row placeholder is skipped.
        /// </summary>
        private void toolStripButtonRemove_Click(object sender, EventArgs e)
        {
            var selected = dataGridView1.SelectedRows;
            for (int i = dataGridView1.Rows.Count - 1; i >= 0; i--)
            {
                var row = dataGridView1.Rows[i];
                if (!row.IsNewRow && selected.Contains(row))
                {
                    dataGridView1.Rows.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Only the "..." column opens the expression editor; the expression is read from cell 0,
        /// the ColumnFilterDef column.
        /// </summary>
        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == ColumnEditExpression.Index)
            {
                var zelle = dataGridView1.Rows[e.RowIndex].Cells[0];
                var currentFilter = zelle.Value?.ToString();
                var res = EditFilter(currentFilter);
                // A cancelled dialog, or one that returns the same text, leaves the cell as it
                // was.
                if (currentFilter == res)
                {
                    //unverändert
                    return;
                }
                zelle.Value = res;
            }
        }

        /// <summary>
        /// Gives every added row without a caption the default "Filter n", with n being the row
        /// index plus one; the third row becomes "Filter 3".
        /// </summary>
        private void dataGridView1_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            for (int i = 0; i < e.RowCount; i++)
            {
                var row = dataGridView1.Rows[e.RowIndex + i];
                var cellFilterCaption = row.Cells[ColumnFiltercaption.Index];
                var caption =  cellFilterCaption.Value?.ToString();
                if (string.IsNullOrEmpty(caption))
                {
                    cellFilterCaption.Value = string.Format("{0} {1}", "Filter", row.Index + 1);
                }
            }
            // The new-row placeholder is relabelled with its own position so its default caption
            // matches the row it will become.
            if (dataGridView1.NewRowIndex >= 0)
            {
                dataGridView1.Rows[dataGridView1.NewRowIndex].Cells[ColumnFiltercaption.Index].Value = string.Format("{0} {1}", "Filter", dataGridView1.NewRowIndex + 1);
            }
            // Size notifications are skipped during bulk refills, which raise the counter
            // directly.
            if (m_nInitializing == 0)
            {
                this.NotifyPreferredSizeChanged();
            }
            SetFilterDetailsModified();
        }

        private void dataGridView1_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            if (m_nInitializing == 0)
            {
                this.NotifyPreferredSizeChanged();
            }
            SetFilterDetailsModified();
        }

        private void DataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            SetFilterDetailsModified();
        }

        /// <summary>
        /// Kept so the handler can be detached from the same instance after the working collection
        /// has been replaced.
        /// </summary>
        Klassifizierung _kMonitored;

        private void BeginMonitorKlassifizierung()
        {
            // Detaching first ensures at most one Klassifizierung is subscribed at any time.
            EndMonitorKlassifizierung();
            Klassifizierung k = CurrentKlassifizierteFilterValueCollection?.Klassifizierung;
            if (k == null)
            {
                return;
            }
            _kMonitored = k;
            _kMonitored.Changed += Klassifizierung_Changed;
        }

        private void EndMonitorKlassifizierung()
        {
            if (_kMonitored != null)
            {
                _kMonitored.Changed -= Klassifizierung_Changed;
            }
            _kMonitored = null;
        }

        /// <summary>
        /// Changes to the monitored Klassifizierung mark the page modified, except during
        /// initialization or disposal.
        /// </summary>
        private void Klassifizierung_Changed(Klassifizierung sender)
        {
            if (Initializing || _disposing)
            {
                return;
            }
            SetFilterDetailsModified();
        }

        private void UpdateCurrentListValueCollection()
        {
            if (CurrentListValueCollection == null)
            {
                throw new InvalidOperationException("34752640");
            }
            // Rebuilds the expression list from the grid in row order, so reordered or deleted
            // rows are reflected.
            CurrentListValueCollection.FilterExpressions.Clear();
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                var s = row.Cells[ColumnFilterDef.Index].Value?.ToString();
                // Rows with an empty expression, including the new-row placeholder, are skipped.
                // The description is stored under the expression's index, not the grid row index.
                if (!string.IsNullOrEmpty(s))
                {
                    CurrentListValueCollection.FilterExpressions.Add(s);
                    CurrentListValueCollection.SetDescription(CurrentTable.ToDataSource(), CurrentListValueCollection.FilterExpressions.Count - 1, row.Cells[ColumnFiltercaption.Index].Value?.ToString());
                }
            }
        }

        /// <summary>
        /// Brings the working auto-filter collection in line with the controls. It sets the column
        /// name, data type and preferred page count. It then either regenerates the classes with
        /// the chosen mode or, for GenModes.Benutzerdefiniert, pads or trims the existing classes
        /// to the requested count. It throws when the collection, the column or the Klassifizierung
        /// is missing.
        /// </summary>
        private void UpdateCurrentKlassifizierteFilterValueCollection(UpdateKlassennamenOptions updateKlassennamenOps)
        {
            if (CurrentKlassifizierteFilterValueCollection == null)
            {
                throw new InvalidOperationException("34752641");
            }
            var coll = CurrentKlassifizierteFilterValueCollection;
            var srcCol = settingsGridComboboxItemDatenspalte.PropertyValue as Column;
            if(srcCol == null)
            {
                throw new InvalidOperationException("34752642");
            }
            coll.FilteredDataSourceColumnName = srcCol.Name;
            var kl = coll.Klassifizierung;
            if (kl == null)
            {
                throw new InvalidOperationException("34752643");
            }
            // The snapshot is compared in the finally block, so the page is flagged as modified
            // only when the class distribution actually changed.
            var origClone = kl.CloneTyped();

            kl.BeginInit();
            try
            {
                var genMode = (GenModes)settingsGridComboboxItemGenMode.PropertyValue;
                kl.DataType = srcCol.DataType;
                int oldKlCount = kl.Klassen.Count;
                // The preferred page count comes from the count field before any generation.
                CurrentKlassifizierteFilterValueCollection.PreferredPageCount = settingsGridCountItemAnzahlKlassen.IntegerPropertyValue;
                if (genMode != GenModes.Benutzerdefiniert)
                {
                    kl.GenWithMode(CurrentKlassifizierteFilterValueCollection.PreferredPageCount, srcCol, genMode);
                }
                else
                {
                    UpdAnzahlKlassenBenutzerdefiniert(kl, settingsGridCountItemAnzahlKlassen.IntegerPropertyValue);
                    // Records GenModes.Benutzerdefiniert on the Klassifizierung, so RecalcPreview
                    // and the GenMode handler read it back from LastGenMode.
                    kl.SetLastGenModeToBenutzerdefiniert();
                }

                // When generation yields more classes than the configured maximum, as Merkmale can
                // on a column with many distinct values, the mode falls back to
                // GleicheKlassenbesetzung. The combo shows the fallback without running its
                // handler.
                if (kl.Count > KlassifizierungDefaults.Current.MaxKlassen)
                {
                    genMode = GenModes.GleicheKlassenbesetzung;
                    m_nAutoUpdateGenMode++;
                    try
                    {
                        settingsGridComboboxItemGenMode.PropertyValue = genMode;
                        kl.GenWithMode(settingsGridCountItemAnzahlKlassen.IntegerPropertyValue, srcCol, genMode);
                    }
                    finally
                    {
                        m_nAutoUpdateGenMode--;
                    }
                }
                // The count field takes the real class count only when that count is below the
                // field maximum; if 10 classes were requested and generation yields 7, the field
                // shows 7.
                if (kl.Count < settingsGridCountItemAnzahlKlassen.MaximumValue)
                {
                    m_nAutoUpdateAnzahlKlassen++;
                    try
                    {
                        settingsGridCountItemAnzahlKlassen.IntegerPropertyValue = kl.Count;
                    }
                    finally
                    {
                        m_nAutoUpdateAnzahlKlassen--;
                    }
                }

                var kriterium = srcCol.Caption;
                // Immer always rewrites labels; AnzahlKlassenUnterschiedlich rewrites them only
                // when, say, 5 classes became 6.
                bool doUpdKlassennamen = updateKlassennamenOps == UpdateKlassennamenOptions.Immer
                    || (oldKlCount != kl.Klassen.Count && updateKlassennamenOps == UpdateKlassennamenOptions.AnzahlKlassenUnterschiedlich);
                // Hand-maintained classes keep their labels whatever option was passed.
                doUpdKlassennamen &= genMode != GenModes.Benutzerdefiniert;
                if (doUpdKlassennamen)
                {
                    UpdateKlassennamen(kl, kriterium);
                }
                editKlassenList1.UpdateKlassen();
            }
            finally
            {
                // EndInit runs even when generation throws, so the Klassifizierung is not left in
                // its init state.
                kl.EndInit();
                if (!kl.EqualsVerteilung(origClone))
                {
                    SetFilterDetailsModified();
                }
            }
        }

        /// <summary>
        /// Sets each class label from its bounds. Only an upper bound, or only a lower bound, uses
        /// the Unter or Ueber resource with a macro. Identical bound objects give
        /// "criterion=macro". No bounds gives the Ungefiltert resource. Anything else gives a
        /// from/to range. WerteklasseMacroSupport.ResolveMacros later fills the macros from the
        /// class.
        /// </summary>
        private static void UpdateKlassennamen(Klassifizierung k, string kriterium)
        {
            foreach (var kl in k.Klassen)
            {
                if (kl.von == null && kl.bis != null)
                {
                    kl.bezeichnung = string.Format("{0}: {1} {2}", kriterium, IterationController_Resources.Klassenintervall_Unter, WerteklasseMacroSupport.MacroTo);
                    continue;
                }
                if (kl.bis == null && kl.von != null)
                {
                    kl.bezeichnung = string.Format("{0}: {1} {2}", kriterium, IterationController_Resources.Klassenintervall_Ueber, WerteklasseMacroSupport.MacroFrom);
                    continue;
                }
                // Reference comparison: two equal values held as separate objects fall through to
                // the range label.
                if (kl.von != null && (object)kl.von == (object)kl.bis)
                {
                    kl.bezeichnung = string.Format("{0}={1}", kriterium, WerteklasseMacroSupport.MacroTo);
                    continue;
                }
                if (kl.bis == null && kl.von == null)
                {
                    kl.bezeichnung = IterationController_Resources.Ungefiltert;
                    continue;
                }
                // The arguments are reordered so the text reads criterion, from macro, BisUnter
                // text, to macro.
                kl.bezeichnung = string.Format("{0}: {2} {1} {3}", kriterium, IterationController_Resources.Klassenintervall_BisUnter, WerteklasseMacroSupport.MacroFrom, WerteklasseMacroSupport.MacroTo);
            }
        }

        /// <summary>
        /// Appends empty classes at the end or deletes from the end until the count matches; with 5
        /// classes and nKlassen 3, the last two are removed.
        /// </summary>
        private static void UpdAnzahlKlassenBenutzerdefiniert(Klassifizierung k, int nKlassen)
        {
            while (nKlassen > k.Count)
            {
                k.InsertKlasse(k.Count, null);
            }
            while (nKlassen < k.Count)
            {
                k.DeleteKlasse(k.Count - 1);
            }
        }

        /// <summary>
        /// Rebuilds the list from the grid, then stores a serialized clone so later page edits do
        /// not alter the applied collection.
        /// </summary>
        private void ApplyUserDefController()
        {
            UpdateCurrentListValueCollection();

            if (m_dfc == null)
            {
                return;
            }

            var copy = CurrentListValueCollection.CloneBySerialization();
            m_dfc.FilterValueCollection = copy;
        }

        /// <summary>
        /// Rebuilds the classes without relabelling, then stores a serialized clone in the
        /// controller.
        /// </summary>
        private void ApplyKlassifizierungController()
        {
            UpdateCurrentKlassifizierteFilterValueCollection(UpdateKlassennamenOptions.Nie);

            if (m_dfc == null)
            {
                return;
            }

            var copy = CurrentKlassifizierteFilterValueCollection.CloneBySerialization();
            m_dfc.FilterValueCollection = copy;
        }

        /// <summary>
        /// Regenerates the working Klassifizierung and shows it in the class list editor. It
        /// returns while disposing or when no Klassifizierung or column is available.
        /// </summary>
        private void RecalcPreview(UpdateKlassennamenOptions updateKlassennamenOps)
        {
            if (_disposing)
            {
                return;
            }

            if (CurrentKlassifizierteFilterValueCollection?.Klassifizierung == null)
            {
                return;
            }
            var srcCol = settingsGridComboboxItemDatenspalte.PropertyValue as Column;
            if (srcCol == null)
            {
                return;
            }

            // The result is compared after the update; when it differs, the page reports a
            // preferred-size change.
            var insertedKlassen = editKlassenList1.GetInsertedKlassen();
            UpdateCurrentKlassifizierteFilterValueCollection(updateKlassennamenOps);
            var preferGenMode = CurrentKlassifizierteFilterValueCollection.Klassifizierung.LastGenMode;
            // A Merkmale classification switches the list editor to Merkmale mode; every other
            // mode shows all columns.
            editKlassenList1.Mode = preferGenMode == GenModes.Merkmale ? EditKlassenListModes.Merkmale : EditKlassenListModes.All;
            editKlassenList1.Daten = srcCol;
            editKlassenList1.Klassifizierung = CurrentKlassifizierteFilterValueCollection.Klassifizierung;
            editKlassenList1.UpdateKlassen();
            if(insertedKlassen != editKlassenList1.GetInsertedKlassen())
            {
                this.NotifyPreferredSizeChanged();
            }
        }

        /// <summary>
        /// Rebuilds the grid from the working list under the init counter, so RowsAdded neither
        /// flags a modification nor reports a size change.
        /// </summary>
        private void RefillFilterList()
        {
            dataGridView1.BeginInit();
            m_nInitializing++;
            dataGridView1.Rows.Clear();
            foreach (var s in CurrentListValueCollection.FilterExpressions)
            {
                // The grid was cleared first, so the row index equals the expression index used
                // for the stored description, which replaces the default caption set by RowsAdded.
                var index = dataGridView1.Rows.Add(s, null);
                dataGridView1.Rows[index].Cells[ColumnFiltercaption.Index].Value = CurrentListValueCollection.GetDescription(CurrentTable?.ToDataSource(), index);
            }
            m_nInitializing--;
            dataGridView1.EndInit();
        }

        /// <summary>
        /// Only analysis layers and HeaderedGrid components count as objects a data filter can
        /// affect.
        /// </summary>
        static bool ObjectFilter(ILTComponent c)
        {
            if (c is IAnalysisLayer)
            {
                return true;
            }
            if (c is BriveVik.WindowlessComponents.Special.Predefined.HeaderedGrid)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True as soon as one dependent analysis layer or HeaderedGrid lies under root; false for
        /// any null argument.
        /// </summary>
        static bool HasEffectOnPage(ILTComponent dataSource, WindowlessContainer root, EMDocument doc)
        {
            if (dataSource == null || root == null || doc == null)
            {
                return false;
            }

            // The dependency tree lists the components that depend on the data source.
            var args = new RunningObjectTable.DependencyTreeArgs(doc.RunningObjectTable);
            var listDA = doc.RunningObjectTable.GetDependencyTree(dataSource, args);

            foreach (ILTComponent o in listDA)
            {
                var c = o as WindowlessComponent;
                if (c != null)
                {
                    if (ObjectFilter(c))
                    {
                        if (c.IsChildOf(root))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The label's initial text, kept as a template so the _TAB_ and _BLATT_ placeholders
        /// survive after the label is overwritten; it is static, so every page instance uses the
        /// text captured first.
        /// </summary>
        static string s_defWarningText;

        /// <summary>
        /// Shows the warning panel when the selected table has no affected component under the
        /// report's master; without a table or master the panel is left as it is.
        /// </summary>
        private void CheckShowNoEffectWarning()
        {
            var c = CurrentTable;
            if (c == null || Report?.Master == null)
            {
                return;
            }
            var hat = HasEffectOnPage(c, Report?.Master, Document);
            if (s_defWarningText == null)
            {
                s_defWarningText = hinweisText.Text;
            }
            var t = s_defWarningText.Replace("_TAB_", c.Caption);
            t = t.Replace("_BLATT_", Report.Master.Caption);
            hinweisText.Text = t;
            panelWarnungKeinEffekt.Visible = !hat;
        }

        /// <summary>
        /// Copies the auto-filter classes into the user grid as expression rows with macro-resolved
        /// labels. It replaces any rows already there.
        /// </summary>
        private void AutoFilterAufManFilterUebertragen()
        {
            UpdateCurrentKlassifizierteFilterValueCollection(UpdateKlassennamenOptions.Nie);
            var dataSource = CurrentTable?.ToDataSource();
            if (dataSource == null)
            {
                return;
            }
            var c = dataSource.Columns[CurrentKlassifizierteFilterValueCollection.FilteredDataSourceColumnName];
            if (c == null)
            {
                return;
            }

            var autoColl = CurrentKlassifizierteFilterValueCollection;
            // With more than 50 classes the grid keeps its current rows.
            if (autoColl.Klassifizierung.Klassen.Count > 50)
            {
                //einfach zu viele
                return;
            }
            dataGridView1.BeginInit();
            m_nInitializing++;
            // The counter is raised directly, not through BeginInit, so leaving does not trigger
            // RecalcPreview, and RowsAdded does not flag a modification.
            dataGridView1.Rows.Clear();
            for (int i = 0; i < autoColl.GetCount(dataSource); i++)
            {
                var expression = autoColl.GetFilterExpression(dataSource, i);
                var bezeichn = autoColl.Klassifizierung[i].bezeichnung;
                bezeichn = WerteklasseMacroSupport.ResolveMacros(bezeichn, autoColl.Klassifizierung[i]);
                dataGridView1.Rows.Add(expression, bezeichn);
            }
            m_nInitializing--;
            dataGridView1.EndInit();
        }

        /// <summary>
        /// Returns the first column with 2 to 19 distinct values, or otherwise the first column,
        /// which is null for an empty collection. A column with one value or with 25 values is
        /// skipped.
        /// </summary>
        static Column GetPreferredMerkmalColumn(ColumnCollection cc)
        {
            foreach (Column c in cc)
            {
                // Each candidate column is enumerated in full to count its distinct values.
                var count = c.Cast<object>().Distinct().Count();
                if (count > 1 && count < 20)
                {
                    return c;
                }
            }

            return cc.FirstOrDefault();
        }

        /// <summary>
        /// Null gives GenModes.Benutzerdefiniert, 20 or more distinct values give
        /// GleicheKlassenbreite, and fewer give Merkmale; a column with 5 values gets Merkmale.
        /// </summary>
        static GenModes GetPreferredGenMode(Column c)
        {
            if (c == null)
            {
                return GenModes.Benutzerdefiniert;
            }
            var count = c.Cast<object>().Distinct().Count();
            if (count >= 20)
            {
                return GenModes.GleicheKlassenbreite;
            }
            return GenModes.Merkmale;
        }

        /// <summary>
        /// Opens the expression dialog for the current table and returns the new expression, or the
        /// old one on cancel or when no table is selected.
        /// </summary>
        string EditFilter(string currentFilter)
        {
            var form = new SimpleDialog();
            form.ShowCaptionBar = true;
            form.FormBorderStyle = FormBorderStyle.Sizable;

            var pageExp = new DlgEditExpressionColumn();
            form.AddPage(pageExp);
            form.ConstantHeader = true;
            form.Title = localizedTextFilterDefinieren.Value;
            form.Caption = localizedTextFilterDefinieren.Value;
            form.Description = localizedTextFilterDefinieren.Value;
            form.SetHelpProvider("Dialog_Filter_Bearbeiten");

            pageExp.UseReplaceColumnNames = false;
            pageExp.Expression = currentFilter;
            pageExp.ColumnCaption = null;
            pageExp.CaptionToolStripVisible = false;
            pageExp.AggregationFunctionsVisible = true;
            var df = CurrentTable?.ToDataSource();
            if (df == null)
            {
                form.Dispose();
                return currentFilter;
            }
            pageExp.PreviewDataSource = df;
            pageExp.AvailableColumns = df.VisibleColumns().Select(_c => _c.PropertyDescriptor);
            pageExp.ScriptingContext = df.CreateFilterRow() as IScriptingContext;

            // The finally block disposes the scripting context and the dialog on every exit path.
            try
            {
                // OK with an expression the data source rejects shows the error and reopens the
                // dialog with the entered text still in place.
                while (true)
                {
                    var r = form.ShowDialog(this);
                    if (r != DialogResult.OK)
                    {
                        return currentFilter;
                    }
                    var dsFilterError = df.GetFilterError(pageExp.Expression);
                    if (dsFilterError == null)
                    {
                        break;
                    }
                    MessageBox.Show(this, dsFilterError, localizedTextFehler.Value, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return pageExp.Expression;
            }
            finally
            {
                (pageExp.ScriptingContext as IDisposable)?.Dispose();
                form.Dispose();
            }
        }


        /// <summary>
        /// Nesting depth of initialization. Some handlers test it directly and others through
        /// Initializing; RefillFilterList and AutoFilterAufManFilterUebertragen change it without
        /// BeginInit.
        /// </summary>
        int m_nInitializing;

        public void BeginInit()
        {
            m_nInitializing++;
        }

        /// <summary>
        /// Leaving the outermost level recomputes the preview without relabelling.
        /// </summary>
        public void EndInit()
        {
            m_nInitializing--;
                if (m_nInitializing == 0)
                {
                    RecalcPreview(UpdateKlassennamenOptions.Nie);
                }
        }

        public bool Initializing
        {
            get { return m_nInitializing > 0; }
        }

        private void settingsGridComboboxItemTabelle_PropertyValueChanged(object sender, EventArgs e)
        {
            TabelleChanged();
        }

        /// <summary>
        /// Defaults the column to the first visible one. Outside initialization, if the working
        /// collection's column name is not in the new table, the preferred Merkmal column is used
        /// instead. Labels are then rewritten, and the warning and modification state are
        /// refreshed.
        /// </summary>
        private void TabelleChanged()
        {
            var ds = CurrentTable?.ToDataSource();
            if (ds == null)
            {
                return;
            }
            settingsGridComboboxItemDatenspalte.PropertyValue = ds.VisibleColumns().FirstOrDefault();
            if (m_nInitializing == 0)
            {
                // A name still present in the new table leaves the first visible column selected;
                // the next update stores that column's name.
                if (!ds.Columns.Contains(CurrentKlassifizierteFilterValueCollection.FilteredDataSourceColumnName))
                {
                    var prefCol = GetPreferredMerkmalColumn(ds.Columns);
                    if (prefCol != null)
                    {
                        CurrentKlassifizierteFilterValueCollection.FilteredDataSourceColumnName = prefCol.Name;
                        settingsGridComboboxItemDatenspalte.PropertyValue = prefCol;
                    }
                }
            }
            RecalcPreview(UpdateKlassennamenOptions.Immer);
            CheckShowNoEffectWarning();
            if (!Initializing)
            {
                RaiseHasModificationsChanged();
            }
        }

        private void settingsGridComboboxItemTabelle_ValuesRequested(object sender, ValuesRequestedEventArgs e)
        {
            e.AvailableValues = DataSourceAlleEnumerator;
        }

        /// <summary>
        /// Compares the selected text with the localized auto-filter option; the user option or
        /// null gives false.
        /// </summary>
        bool UseAutoFilter()
        {
            return Object.Equals(settingsGridItemFiltertyp.PropertyValue, localizedTextOptionAutoFilter.Value);
        }

        /// <summary>
        /// Card 0 holds the user grid and card 1 the class list. Drawing and layout are suspended
        /// so the card switch and the visibility changes are laid out once.
        /// </summary>
        private void settingsGridItemFiltertyp_PropertyValueChanged(object sender, EventArgs e)
        {
            this.SuspendDrawing();
            SuspendLayout();
            var selectedIndex = cardLayoutPanel1.SelectedIndex;
            if (!UseAutoFilter())
            {
                cardLayoutPanel1.SelectedIndex = 0;
            }
            else
            {
                cardLayoutPanel1.SelectedIndex = 1;
            }
            // Only a real switch from auto to user copies the classes into the grid; switching
            // back leaves the grid untouched.
            if (!UseAutoFilter() && selectedIndex != cardLayoutPanel1.SelectedIndex)
            {
                AutoFilterAufManFilterUebertragen();
            }
            // The column, mode and count settings apply only to the auto filter and are hidden
            // otherwise.
            settingsGridCountItemAnzahlKlassen.Visible = UseAutoFilter();
            settingsGridComboboxItemGenMode.Visible = UseAutoFilter();
            settingsGridComboboxItemDatenspalte.Visible = UseAutoFilter();
            settingsGridCategoryItemAutoFilter.Visible = UseAutoFilter();
            this.NotifyPreferredSizeChanged();
            ResumeLayout(true);
            this.ResumeDrawing();
        }

        /// <summary>
        /// The auto option comes first; UseAutoFilter compares against these same localized values.
        /// </summary>
        private void settingsGridItemFiltertyp_ValuesRequested(object sender, ValuesRequestedEventArgs e)
        {
            string[] types = new string[]
            {
                localizedTextOptionAutoFilter.Value,//0
                localizedTextOptionUserFilter.Value,//1
            };
            e.AvailableValues = types;
        }

        private void settingsGridComboboxItemDatenspalte_PropertyValueChanged(object sender, EventArgs e)
        {
            var col = settingsGridComboboxItemDatenspalte.PropertyValue as Column;
            if (col == null)
            {
                return;
            }
            var sgMode = settingsGridComboboxItemGenMode.PropertyValue;
            // A null mode is treated as Merkmale.
            GenModes genMode = sgMode != null ? (GenModes)sgMode : GenModes.Merkmale;
            // If the current mode is not offered for the new column, the first offered mode is
            // chosen without running the GenMode handler.
            if (!settingsGridComboboxItemGenMode.GetStandardValues().Contains(genMode))
            {
                m_nAutoUpdateGenMode++;
                settingsGridComboboxItemGenMode.PropertyValue = settingsGridComboboxItemGenMode.GetStandardValues().FirstOrDefault();
                m_nAutoUpdateGenMode--;
            }

            // Outside initialization, the new column name is stored and the classes are rebuilt
            // with new labels.
            if (m_nInitializing == 0)
            {
                CurrentKlassifizierteFilterValueCollection.FilteredDataSourceColumnName = col.Name;
                RecalcPreview(UpdateKlassennamenOptions.Immer);
            }
        }

        private void settingsGridComboboxItemDatenspalte_ValuesRequested(object sender, ValuesRequestedEventArgs e)
        {
            var ds = CurrentTable?.ToDataSource();
            if (ds == null)
            {
                return;
            }
            e.AvailableValues = ds.VisibleColumns();
        }

        private void settingsGridComboboxItemGenMode_PropertyValueChanged(object sender, EventArgs e)
        {
            if (m_nAutoUpdateGenMode > 0)
            {
                return;
            }
            var mode = (GenModes)settingsGridComboboxItemGenMode.PropertyValue;
            // Merkmale and Wertefolge make the class count read-only.
            settingsGridCountItemAnzahlKlassen.ReadOnly = mode == GenModes.Merkmale || mode == GenModes.Wertefolge;
            var klassif = CurrentKlassifizierteFilterValueCollection.Klassifizierung;
            // Switching to or from Merkmale rewrites all labels; other switches relabel only when
            // the class count changes.
            bool updateMode = mode == GenModes.Merkmale || (klassif != null && klassif.LastGenMode == GenModes.Merkmale);
            if (m_nInitializing == 0)
            {
                RecalcPreview(updateMode ? UpdateKlassennamenOptions.Immer : UpdateKlassennamenOptions.AnzahlKlassenUnterschiedlich);
            }
            // Reread after the recalculation: if Merkmale was chosen but the overflow fallback
            // changed the mode, the user is told, with the configured maximum formatted into the
            // message.
            var gm = (GenModes)settingsGridComboboxItemGenMode.PropertyValue;
            if (mode == GenModes.Merkmale && gm != GenModes.Merkmale)
            {
                string meldung = string.Format(localizedTextFehlerZuVieleMerkmale.Value, KlassifizierungDefaults.Current.MaxKlassen);
                MessageBox.Show(this, meldung);
            }
        }

        /// <summary>
        /// Offers only the public modes allowed for the selected column's data type; without a
        /// column the available values are left unset.
        /// </summary>
        private void settingsGridComboboxItemGenMode_ValuesRequested(object sender, ValuesRequestedEventArgs e)
        {
            var col = settingsGridComboboxItemDatenspalte.PropertyValue as Column;
            if (col == null)
            {
                return;
            }
            var genModes = new List<GenModes>();
            foreach (var g in GenModesExtensions.PublicGenModes)
            {
                if (g.IsAllowedFor(col.DataType))
                {
                    genModes.Add(g);
                }
            }
            e.AvailableValues = genModes;
        }


        /// <summary>
        /// Ignored during code-driven count updates and during initialization; otherwise labels
        /// change only if the class count changed.
        /// </summary>
        private void settingsGridCountItemAnzahlKlassen_PropertyValueChanged(object sender, EventArgs e)
        {
            if (m_nAutoUpdateAnzahlKlassen > 0 || m_nInitializing > 0)
            {
                return;
            }

            RecalcPreview(UpdateKlassennamenOptions.AnzahlKlassenUnterschiedlich);
        }

        private void settingsGridItemIncludeUngefiltert_PropertyValueChanged(object sender, EventArgs e)
        {
            if (!Initializing)
            {
                RaiseHasModificationsChanged();
            }
        }

        private void dragDropRowsSupportBenutzerdefiniert_DataGridViewRowMove(object sender, DataGridViewRowMovedEventArgs e)
        {

        }

        /// <summary>
        /// The drag hint uses the row's caption cell, column 1, and a 16 by 16 filter icon.
        /// </summary>
        private void dragDropRowsSupportBenutzerdefiniert_RowInfoRequested(object sender, DataGridViewRowInfoRequestedArgs e)
        {
            e.InfoCaption = dataGridView1.Rows[e.RowIndex].Cells[1].Value?.ToString();
            e.InfoBitmap = XamlImageCache.Instance.GetBitmap(BriveVik.Common.Resources.Filter, new BriveVik.Drawing.Size(16, 16)).ToGDI();
        }
    }
}
