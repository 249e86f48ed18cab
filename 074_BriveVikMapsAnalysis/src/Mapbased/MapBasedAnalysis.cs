/*
 * Aggregates a base table by a group-by key onto the areas of a geographic layer, and draws,
 * labels and tabulates the result of that aggregation. Setting DataSource, GroupByColumnName,
 * DataColumnNames or AgrregationModes runs UpdateTables, which rebuilds the columns of m_aggTable
 * in AutoGenerateTableColumns; changes of that table then reach OnFinalTableChanged, which
 * invalidates the output layer and the tag cache and marks dynamic classification as pending.
 * Labels and tooltips come from two TaggedStringBuilders that call back into ExpandTags, which
 * resolves each tag as a map macro or by aggregating base-table rows for the area key.
 * GetResultTable builds a read-only result table over GeoSelectedTable only when it is requested,
 * and ReadXml and WriteXml persist all settings as attributes and elements.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Data.ResultTables;
using System.ComponentModel;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.Reflection;
using BriveVik.Maps.Analysis.Data.ResultTables.Columns;
using BriveVik.Data.Matching.Tags;
using System.Collections;
using BriveVik.Data.Common.Columns.RowState;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.ComponentModel.ReadyStatePattern;
using BriveVik.WindowlessComponents;
using BriveVik.Maps.Analysis.Data.ResultTables.TypeConverters;
using BriveVik.Data.Common.Columns;
using BriveVik.Maps.Analysis.Data.ResultTables.Internal;
using System.Xml;
using BriveVik.Data.Aggregation;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Data.Common;
using BriveVik.Common.Xml;
using BriveVik.Common.Collections;
using BriveVik.Maps.Analysis.Common.Data;
using BriveVik.Maps.Analysis.Bindings;
using BriveVik.Common.Logging;
using BriveVik.Common.EventsHandling;
using BriveVik.Classify;
using BriveVik.Projection;
using BriveVik.Maps.Analysis.Mapbased.Datenschnittstellen;
using BriveVik.Maps.Analysis.Mapbased.Makros;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.SpecialSupports;
using BriveVik.Data;
using BriveVik.Maps.Providers;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Providers.Masks;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Indexing;
using GraphicsStateHelper = BriveVik.Drawing.GraphicsStateHelper;
using Scaling = BriveVik.Common.Graphics.Transformation.Scaling;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.Mapbased
{
    /// <summary>
	/// Das ist die Basiskasse für Analysen, die auf den Flächen in einer GeographicLayerList arbeiten.
    /// </summary>
    public abstract class MapBasedAnalysis : Analysis,
                                    IIndexedOutputObjectsAnalysis,
                                    IAnalysis,
                                    ILabelledAnalysis,
                                    ITooltipProvidingAnalysis,
                                    ITagExpanderExt,
                                    ITagExpander,
                                    ILayerSearchHints,
                                    IPhysicalKey,
									IResultTableIndexMapping
    {
        /// <summary>
        /// Area layer whose logical layer supplies the elements (areas) and their keys; only the
        /// Layer setter assigns it, and that setter also hands it to m_aggTable and moves the
        /// key-change subscription.
        /// </summary>
        protected GeographicLayer m_layer;
        /// <summary>
        /// Aggregated table: column 0 is the group-by (area) column named "Gebiet", and data column
        /// i of DataColumnNames is column i + 1. Created by InitAggTable in the constructor and set
        /// to null in Dispose.
        /// </summary>
        protected AggregatedTableWithLayerMatch m_aggTable;
        /// <summary>
        /// Outer name of column 0 of the aggregated table; GetTagInfo looks up the group-by column
        /// by this name.
        /// </summary>
        public const string CnstAreaColumnName = "Gebiet";
        /// <summary>
        /// Format for outer data column names: data column index 2 becomes "Daten_2".
        /// </summary>
        public const string CnstFmtDataColumnName = "Daten_{0}";
        /// <summary>
        /// Set to true at the end of AutoGenerateTableColumns once a pass has finished without an
        /// exception.
        /// </summary>
        protected bool m_bInitAggregationTableOk;
        /// <summary>
        /// Result table built on demand by GetResultTable or read from XML when
        /// SerializeResultTables is set; ResetResultTable and Dispose dispose it.
        /// </summary>
        protected DataSourceBase m_resultTable;

        /// <summary>
        /// Called from the constructor before any handler is attached, so an override can supply a
        /// derived table; it must leave m_aggTable non-null because the constructor subscribes to
        /// its events right afterwards. As with any virtual call from a base constructor, an
        /// override runs before the derived constructor body.
        /// </summary>
        protected virtual void InitAggTable() {
            m_aggTable = new AggregatedTableWithLayerMatch();
        }

        protected string InvalidColumnErrorText = MapbasedAnalysis_Resources.ErrInvalidColumn;

        #region Konstruktion
        /// <summary>
        /// Order matters here: the table must exist before its events are hooked, and the labelling
        /// style and the string builders are set up before TooltipsEnabled, so the builders already
        /// know their expander and templates.
        /// </summary>
        public MapBasedAnalysis() {
            // Goes through the property setter, which rejects values of zero or below.
            LastRealizedMeasurementFactor = 1;
            InitAggTable();
            m_aggTable.ListChanged += new ListChangedEventHandler(aggTable_ListChanged);
            m_aggTable.ExtendedListChanged += new EventHandler<ExtendedListChangedEventArgs>(aggTable_ExtendedListChanged);
            // Changing, adding and removing a data column name all lead to the same handler, which
            // rebuilds the tables unless m_nIgnoreDataColumnNamesChanged is above zero.
            DataColumnNames.ItemChanged += new ItemEventHandler(DataColumnNames_ItemChanged);
            DataColumnNames.ItemAdded += new ItemEventHandler(DataColumnNames_ItemChanged);
            DataColumnNames.ItemRemoved += new ItemEventHandler(DataColumnNames_ItemChanged);
            // Aggregation mode edits rebuild the tables too; they are not gated by the ignore
            // counter.
            AgrregationModes.ItemChanged += AgrregationModes_ItemChanged;
            AgrregationModes.ItemAdded += AgrregationModes_ItemChanged;
            AgrregationModes.ItemRemoved += AgrregationModes_ItemChanged;
            Changed += new LTComponentChangedEventHandler(MapBasedAnalysis_Changed);
            m_formatSettings.ItemChanged += FormatSettings_ItemChanged;
            InitLabelling();
            UpdateTaggedStringBuilder();
            TooltipsEnabled = true;
            // Registers the Layer property with the ready-state watcher; the Layer and DataSource
            // setters report changes to it through InformInnerPropertyChanged.
            ReadyStateWatcher.AddProperty(this, "Layer");
        }
        /// <summary>
        /// Tears down in this order: marks the analysis as disposed, unhooks its own change
        /// handler, clears the output layer's back reference, disposes the result table and
        /// aggregated table, then unhooks the area layer before dropping all references.
        /// </summary>
        public override void Dispose() {
            MarkDisposed();
            Changed -= new LTComponentChangedEventHandler(MapBasedAnalysis_Changed);
            // Only output layers that implement IAnalysisLayer hold a reference back to the
            // analysis, so only those get it cleared.
            if (AnalyseLayer is IAnalysisLayer) {
                ((IAnalysisLayer)AnalyseLayer).Analysis = null;
            }
            if (m_resultTable != null) {
                m_resultTable.Dispose();
            }
            if (m_aggTable != null) {
                m_aggTable.Dispose();
            }
            m_aggTable = null;
            // Unhooking before the field is nulled keeps logical-layer swaps and key changes from
            // calling into the disposed analysis.
            if (m_layer != null) {
                m_layer.LogicalLayerChanged -= m_layer_AreaSetChanged;
                DetachLogicalLayer(m_layer.LogicalLayer);
            }
            m_layer = null;
            m_cachedTextLayer = null;
            m_analyseLayer = null;
            m_aggTable = null;
            m_baseTableProvider = null;
            base.Dispose();
        }
        private void MapBasedAnalysis_Changed(object sender, LTComponentChangedEventArgs args) {
        }
        #endregion
        
        /// <summary>
        /// Gibt true zurück, wenn die Basistabelle und alle wichtigen Spalteneigenschaften (z.B. aggregation modes)
        /// gesetzt sind. Bereit für die automatische Berechnung der Aggregationstabelle.
        /// </summary>
        protected bool CanBuildTableHierarchy() {
            // Needs an inner data source that converts to a data source, and a group-by column
            // name.
            if (m_aggTable == null || m_aggTable.InnerDataSource.ToDataSource() ==null)
                return false;
            if (m_groupByColumn == null)
                return false;
            // AgrregationModes holds one entry for the group-by column plus one per data column,
            // so 3 data column names need at least 4 modes; with 2 modes and 3 names the table is
            // not built.
            if (AgrregationModes.Count < DataColumnNames.Count + 1)
                return false;
            // A null data column name blocks the build unless AllowNullDataColumnNames allows null
            // at that index.
            for (int i = 0; i < DataColumnNames.Count; i++)
                if (!AllowNullDataColumnNames(i) && DataColumnNames[i] == null)
                    return false;
            return true;
        }

        /// <summary>
        /// Baue oder aktualisiere die AggregationsTabelle, wenn alle wichtigen Spalteneigenschaften gesetzt sind.
        /// </summary>
        protected virtual void InitAggregationTable() {
            // Rebinding by reference happens before the readiness check, so the aggregated table
            // follows DataSource even when its columns cannot be built yet.
            bool bSet = m_aggTable.InnerDataSource != this.DataSource;
            if (bSet)
                m_aggTable.SetDataSource(this.DataSource);

            // When settings are incomplete the existing columns are left as they are and no error
            // is thrown.
            if (!CanBuildTableHierarchy())
                return;
            AutoGenerateTableColumns();
        }

        /// <summary>
        /// Diese Funktion führt die Typkonversion für die Aggregation mit der angegebenen Spaltennummer
        /// durch. Die Ergebnisspalte wird dann mit einem entsprechenden Typkonverter ausgestattet.
        /// </summary>
        private void ApplyTypeConverter(int nCol, System.Action callBeforeChange) {
            // nCol is a data column index, and the aggregated column is nCol + 1; with 4
            // aggregated columns the valid range is 0 to 2, and anything else throws
            // ArgumentOutOfRangeException.
            if (nCol < 0 || nCol + 1 >= m_aggTable.Columns.Count)
                throw new ArgumentOutOfRangeException("nCol");
            AggregatedColumn aggCol = m_aggTable.Columns[nCol + 1] as AggregatedColumn;
            if (aggCol == null)
                throw new InvalidOperationException("11204321859");
            // The column settings are applied first; callBeforeChange is passed on so the modify
            // section opens only when something actually changes.
            AggregatedDataSource.ApplyColumnSettings(aggCol, callBeforeChange);
            TypeConverter tc = GetTypeConverter(nCol);
            if (tc == null)
                return;
            // An equal converter is left in place, so no column-definition change is started for
            // it.
            if (object.Equals(aggCol.TypeConverter, tc))
                return;

            if (callBeforeChange != null)
                callBeforeChange();
            
            // callBeforeChange has already run above, so the converter is replaced inside the open
            // modify section; the column receives the result of CloneIfClonable.
            aggCol.TypeConverter = tc.CloneIfClonable();
        }

        /// <summary>
        /// Hook called at the start of AutoGenerateTableColumns, before any column is touched.
        /// </summary>
        protected virtual void OnBeforeUpdateColumns() { }
        /// <summary>
        /// Hook called in the finally block of AutoGenerateTableColumns, so it also runs when
        /// column generation throws.
        /// </summary>
        protected virtual void OnAfterUpdateColumns() { }

        /// <summary>
        /// Describes one data column of the aggregated table: the base-table column it reads, its
        /// outer name, the aggregation applied to it, and whether a null name is allowed.
        /// </summary>
        protected class DataColumnInfo {
            public string InnerColumnName { get; set; }
            public string AggregationColumnName { get; set; }
            public GroupByMode GroupByMode { get; set; }
            public bool AllowNullDataColumnName { get; set; }
        }

        /// <summary>
        /// Yields one entry per data column name; the mode is read at index nTabCol + 1 because
        /// index 0 belongs to the group-by column, so nTabCol 0 yields "Daten_0" with
        /// AgrregationModes[1]. The reuse check in AutoGenerateTableColumns compares column counts
        /// with DataColumnNames.Count + 1, so an override yielding a different number of entries
        /// causes a full rebuild on every pass.
        /// </summary>
        protected virtual IEnumerable<DataColumnInfo> GetDataColumnInfos()
        {
            for (int nTabCol = 0; nTabCol < DataColumnNames.Count; nTabCol++)
            {
                yield return new DataColumnInfo {
                    AggregationColumnName = string.Format(CnstFmtDataColumnName, nTabCol),
                    InnerColumnName = DataColumnNames[nTabCol],
                    GroupByMode = (GroupByMode)AgrregationModes[nTabCol + 1],
                    AllowNullDataColumnName = AllowNullDataColumnNames(nTabCol),
                };
            }
        }

        /// <summary>
        /// Der letzte Inhaltstabellenfehler.
        /// </summary>
        string _dataColumnError;
        /// <summary>
        /// Setzt den letzten Inhaltstabellenfehler und löst bei änderung <see cref="MapBasedAnalysis.ErrorStateChanged"/> aus.
        /// </summary>
        protected void SetDataColumnError(string error) {
            // Comparison is by string value, so setting the same error again, or null while it is
            // already null, raises no event; passing null clears the error.
            var changed = _dataColumnError != error;
            _dataColumnError = error;
            if (changed)
                RaiseErrorStateChanged();
        }

        /// <summary>
        /// Erzeuge automatisch die Spalten der Aggregationstabelle anhand der Eigenschaften der anderen Tabellen.
        /// Wenn Spalteneigenschaften fehlen, dann wird return aufgerufen (ohne Exceptions).
        /// </summary>
        protected void AutoGenerateTableColumns() {
            // Collects the column error of this pass; it is written in the finally block, so a
            // pass without missing columns clears an earlier error.
            String sError = null;

            // If the inner source does not convert to a data source, the error is reported and the
            // analysis' own base table is used instead.
            IDataSource baseTable = m_aggTable.InnerDataSource.ToDataSource();
            if(baseTable == null) {
                TraceHelper.TraceAndReportError(new Exception("43963860: m_aggTable.InnerDataSource ist keine DataSource"),true,true);
                baseTable = BaseTable;
            }
            // Activate is called before every individual change and may be called many times in
            // one pass; the begin and end lambdas bracket all column definition changes, and
            // Deactivate in the finally block ends the section.
            SmartBeginEndSection smartInit = new SmartBeginEndSection(
                () => m_aggTable.BeforeModifyColumnDefs(), 
                () => m_aggTable.AfterModifyColumnDefs());

            OnBeforeUpdateColumns();
            // With 3 data column names and 4 existing columns the columns are updated in place;
            // adding a fourth name makes the counts differ (4 vs 5), so the table is cleared and
            // rebuilt.
            bool bCanReuseColumns = m_aggTable.Columns.Count == DataColumnNames.Count + 1;
            bool bChangedAggTable = false;
            try {
                if (!bCanReuseColumns) {
                    smartInit.Activate();
                    // Full rebuild: column 0 is always the group-by column with the outer name
                    // "Gebiet" and default grouping.
                    m_aggTable.Columns.Clear();
                    AggregatedColumn aggCol = m_aggTable.AddColumn(GroupByColumnName, CnstAreaColumnName, GroupByMode.Default);
                    foreach(var info in GetDataColumnInfos()) {
                        // A missing base column (or a null name) still gets a placeholder column
                        // with no inner column and GroupByMode.Nothing, so the outer positions
                        // stay aligned with DataColumnNames.
                        bool bColumnExists = baseTable.Columns.Contains(info.InnerColumnName);
                        TraceHelper.Assert(bColumnExists || info.InnerColumnName == null, "Spalte " 
                            + info.InnerColumnName+ " existiert nicht in Tabelle " + baseTable.Caption + ".");
                        if (bColumnExists) {
                            aggCol = m_aggTable.AddColumn(info.InnerColumnName, info.AggregationColumnName, info.GroupByMode);
                        } else {
                           aggCol = m_aggTable.AddColumn(null, info.AggregationColumnName, GroupByMode.Nothing);
                           // An allowed null name gets an empty caption; otherwise the caption
                           // shows the error text and the pass records the invalid-column error.
                           if (info.AllowNullDataColumnName) {
                               aggCol.Caption = string.Empty;
                           } else {
                               aggCol.Caption = BriveVik.Common.Resources.TextFehler;
                               sError = MapbasedAnalysis_Resources.ErrInvalidColumn;
                           }
                        }
                        // The outer caption follows the caption of the inner base-table column.
                        if (aggCol.InnerColumn != null && aggCol.Caption != aggCol.InnerColumnCaption)
                            aggCol.Caption = aggCol.InnerColumnCaption;
                    }
                    bChangedAggTable = true;
                } else {
                    // In-place update: column 0 is brought in line with the current group-by
                    // column name; the data columns are then looked up by their outer names.
                    AggregatedColumn aggCol = m_aggTable.Columns[0] as AggregatedColumn;
                    UpdateAggreatedColumnProperties(aggCol, GroupByColumnName, GroupByMode.Default,
                        ref bChangedAggTable, smartInit);

                    Type oldType = aggCol.DataType;
                    // DetectDataType opens the modify section only if it must change the type; a
                    // type change counts as a table change.
                    aggCol.DetectDataType(() => smartInit.Activate());
                    // The area column's type change is ORed into any flag set by the property
                    // update above; later columns OR into it as well.
                    bChangedAggTable |= oldType != aggCol.DataType;

                    foreach (var info in GetDataColumnInfos()) {
                        aggCol = m_aggTable.Columns[info.AggregationColumnName] as AggregatedColumn;
                        // Columns that are not AggregatedColumns are skipped after the assertion,
                        // so the other columns are still updated.
                        if (aggCol == null) {
                            TraceHelper.Assert(false, "bCanReuseColumns ist true, aber die Columns sinf keine AggregatedColumns");
                            continue;
                        }
                        bool bColumnExists = baseTable.Columns.Contains(info.InnerColumnName);
                        TraceHelper.Assert(bColumnExists || info.InnerColumnName == null, "Spalte "
                            + info.InnerColumnName + " existiert nicht in Tabelle " + baseTable.Caption + ".");
                        if (bColumnExists) {
                            UpdateAggreatedColumnProperties(aggCol, info.InnerColumnName, info.GroupByMode, 
                                ref bChangedAggTable, smartInit);
                        } else {
                            // A missing base column is turned into an empty placeholder; with a
                            // null name and nulls allowed no error is recorded, but a name that is
                            // set and missing records one even when nulls are allowed.
                            smartInit.Activate();
                            aggCol.InnerColumnName = null;
                            aggCol.GroupByMode = GroupByMode.Nothing;
                            if(info.AllowNullDataColumnName) {
                                aggCol.Caption = string.Empty;
                                if (info.InnerColumnName != null)
                                    sError = MapbasedAnalysis_Resources.ErrInvalidColumn;
                            } else {
                                aggCol.Caption = BriveVik.Common.Resources.TextFehler;
                               sError = MapbasedAnalysis_Resources.ErrInvalidColumn;
                            }
                            bChangedAggTable = true;
                        }
                        oldType = aggCol.DataType;
                        aggCol.DetectDataType(() => smartInit.Activate());
                        bChangedAggTable |= oldType != aggCol.DataType;
                    }
                }
                // Applies converters to data columns only: i runs from 0 to Count - 2, so with 4
                // columns the aggregated columns 1, 2 and 3 are handled.
                for (int i = 0; i < m_aggTable.Columns.Count - 1; i++)
                    ApplyTypeConverter(i, () => smartInit.Activate());
            } finally {
                // The hooks, the property descriptor reset, the end of the modify section and the
                // error state all run even when column generation throws.
                OnAfterUpdateColumns();
                ResetAllPropertyDescriptors();
                smartInit.Deactivate();
                SetDataColumnError(sError);
            }

            m_bInitAggregationTableOk = true;
            // The table is reset only when a column really changed, which avoids refreshing views
            // after a no-op pass.
            if (bChangedAggTable)
                m_aggTable.Reset();
            // Other data columns (e.g. coupled Gestaltungsmerkmale) need other result columns.
            if (!bCanReuseColumns)
                InvalidateResultTable();
            // Cached tag infos hold the group-by column type and column lookups, so they are
            // dropped after the columns change.
            if (m_tis != null)
                m_tis.Invalidate();
        }

        /// <summary>
        /// Compares each property first and writes only on a difference; only then does it set
        /// modified and open the modify section, so a pass with nothing to change leaves the table
        /// untouched.
        /// </summary>
        private void UpdateAggreatedColumnProperties(AggregatedColumn aggCol, string innerColumnName, GroupByMode groupByMode, ref bool modified, 
            SmartBeginEndSection smartInit) {
            if (aggCol.InnerColumnName != innerColumnName) {
                modified = true;
                smartInit.Activate();
                aggCol.InnerColumnName = innerColumnName;
            }
            if (aggCol.GroupByMode != groupByMode) {
                modified = true;
                smartInit.Activate();
                aggCol.GroupByMode = groupByMode;
            }
            // Captions are synced only while an inner column exists; placeholder captions are
            // kept.
            if (aggCol.InnerColumn != null && aggCol.Caption != aggCol.InnerColumnCaption) {
                modified = true;
                smartInit.Activate();
                aggCol.Caption = aggCol.InnerColumnCaption;
            }
        }
        private void ResetAllPropertyDescriptors() {
            m_aggTable.ResetAllPropertyDescriptors();
        }
        
        /// <summary>
        /// Brackets several setting changes: while the counter is above zero UpdateTables returns
        /// at once, and the outermost EndSetDataSettings runs one UpdateTables when the counter
        /// reaches zero.
        /// </summary>
        public void BeginSetDataSettings() {
            m_nSettingDataSettings++;
        }

        public void EndSetDataSettings() {
            m_nSettingDataSettings--;
            if (m_nSettingDataSettings == 0)
                UpdateTables();
        }
        /// <summary>
        /// Raises the same counter around its own work, so changes of DataColumnNames or modes made
        /// while the aggregated table is being rebuilt do not start a nested rebuild.
        /// </summary>
        protected virtual void UpdateTables() {
            if (m_nSettingDataSettings > 0)
                return;
            m_nSettingDataSettings++;
            try {
                InitAggregationTable();
                // The labels table gets the same data source as the aggregated table.
                if (m_aggTabLabels != null) {
                    m_aggTabLabels.SetDataSource(this.DataSource);
                }
            } finally {
                m_nSettingDataSettings--;
            }
        }

        /// <summary>
        /// Nesting depth of BeginSetDataSettings, also raised for the duration of UpdateTables
        /// itself.
        /// </summary>
        int m_nSettingDataSettings = 0;
        /// <summary>
        /// Subclasses raise this counter while they edit DataColumnNames themselves, to suppress a
        /// rebuild per edit.
        /// </summary>
        protected int m_nIgnoreDataColumnNamesChanged = 0;

        private void DataColumnNames_ItemChanged(object sender, int nItem) {
            if (m_nIgnoreDataColumnNamesChanged > 0)
                return;
            UpdateTables();
        }
        private void AgrregationModes_ItemChanged(object sender, int nItem) {
            UpdateTables();
        }
        /// <summary>
        /// Visibility is passed on to the output layer; setting the current value does nothing.
        /// </summary>
        public override bool Visible {
            get {
                return base.Visible;
            }
            set {
                if (Visible == value)
                    return;
                base.Visible = value;
                if (m_analyseLayer != null)
                    m_analyseLayer.Visible = value;
            }
        }
        /// <summary>
        /// A new array on each call; by default only layers whose logical layer is an
        /// ILogicalAreaLayer are accepted.
        /// </summary>
        public virtual System.Type[] RequiredLayerTypes {
            get {
                return new System.Type[] { typeof(ILogicalAreaLayer) };
            }
        }
        /// <summary>
        /// Order of steps: unhook the old layer and its logical layer, assign the new layer and
        /// pass it to the aggregated table, run OnLayerChanged with the old layer, re-initialise an
        /// own output layer, drop the cached text layer (it is searched relative to the layer),
        /// then hook the new layer and raise GeographicBaseChanged.
        /// </summary>
        public virtual BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer Layer {
            get {
                return m_layer;
            }
            set {
                if (m_layer == value)
                    return;
                if (m_layer != null)
                    m_layer.LogicalLayerChanged -= m_layer_AreaSetChanged;
                DetachLogicalLayer(m_layer == null ? null : m_layer.LogicalLayer);
                GeographicLayer oldLayer = m_layer;
                m_layer = value;
                m_aggTable.Layer = value;
                OnLayerChanged(oldLayer);

                if (m_analyseLayer != null) {
                    if (CreateOwnAnalyseLayer) {
                         InitializeSpecificAnalyseLayer(m_analyseLayer);
                    }
                }
                m_cachedTextLayer = null;

                AttachLogicalLayer(m_layer == null ? null : m_layer.LogicalLayer);
                if (m_layer != null)
                    m_layer.LogicalLayerChanged += m_layer_AreaSetChanged;
                ReadyStateWatcher.InformInnerPropertyChanged();
                RaiseChanged(AnalysisChangeType.GeographicBaseChanged, ChangeCategory.Modified);
            }
        }

        /// <summary>
        /// When the geographic layer swaps its logical layer, the key-change subscription moves
        /// from the old logical layer to the new one.
        /// </summary>
        void m_layer_AreaSetChanged(object sender, GeographicLayer.LogicalLayerChangedEventArgs e) {

            DetachLogicalLayer(e.OldLogicalLayer);
            AttachLogicalLayer(e.NewLogicalLayer);
        }

        /// <summary>
        /// Only logical layers implementing IKeyChangePossible raise key changes; other layers and
        /// null are ignored.
        /// </summary>
        void AttachLogicalLayer(ILogicalLayer ll) {
            if (ll == null)
                return;
            if (ll is IKeyChangePossible) {
                ((IKeyChangePossible)ll).KeyChanged += Layer_KeyChanged;
            }
        }


        void DetachLogicalLayer(ILogicalLayer ll) {
            if (ll == null)
                return;
            if(ll is IKeyChangePossible) {
                ((IKeyChangePossible)ll).KeyChanged -= Layer_KeyChanged;
            }
        }

        /// <summary>
        /// Forwards the old and new key of a logical layer element to OnLayerKeyChanged.
        /// </summary>
        void Layer_KeyChanged(object sender, KeyChangedEventArgs e) {
            OnLayerKeyChanged(e.OldKey, e.NewKey);
        }

        /// <summary>
        /// Null accepts an output layer of any type; otherwise the AnalyseLayer setter demands
        /// exactly this type, not a subclass.
        /// </summary>
        public virtual Type RequiredAnalyseLayerType { get { return null; } }

        /// <summary>
        /// No equality shortcut: assigning the same layer again repeats the initialisation and
        /// raises the change events again.
        /// </summary>
        public override WindowlessComponent AnalyseLayer {
            get {
                return m_analyseLayer;
            }
            set {
                // A required type that differs from the exact runtime type of the new layer throws
                // ArgumentException; null is always accepted.
                if (this.RequiredAnalyseLayerType != null && value != null &&
                    this.RequiredAnalyseLayerType != value.GetType())
                    throw new ArgumentException("RequiredAnalyseLayerType:" + this.RequiredAnalyseLayerType + ", Found: " + value.GetType());
                m_analyseLayer = value;
                if (m_analyseLayer != null) {
                    InitializeSpecificAnalyseLayer(m_analyseLayer);
                    // The new output layer takes over the analysis' visibility and deleted state
                    // before it is repainted.
                    m_analyseLayer.Visible = this.Visible;
                    m_analyseLayer.Deleted = this.Deleted;
                    m_analyseLayer.Invalidate();
                }
                // OnLayerChanged receives the current Layer, since the geographic base layer
                // itself did not change.
                OnLayerChanged(this.Layer);
                RaiseChanged(AnalysisChangeType.GeographicTargetChanged, ChangeCategory.Modified);
                RaiseChanged(ChangeCategory.Visibility);
            }
        }

        /// <summary>
        /// Defaults to true; in this class it is only stored and persisted through ReadXml and
        /// WriteXml.
        /// </summary>
        bool m_bIgnoreUnmatchedAreas = true;
        public bool IgnoreUnmatchedAreas {
            get { return m_bIgnoreUnmatchedAreas; }
            set { m_bIgnoreUnmatchedAreas = value; }
        }
        /// <summary>
        /// Defaults to Matched; changes are forwarded to the aggregated table.
        /// </summary>
        DataInspectionOps m_diOps = DataInspectionOps.Matched;
        public override DataInspectionOps DataInspectionOps {
            get {
                return m_diOps;
            }
            set {
                if (m_diOps == value)
                    return;
                m_diOps = value;
                m_aggTable.DataInspectionOptions = value;
            }
        }
        /// <summary>
        /// Defaults to false; changes are forwarded to the aggregated table, which decides whether
        /// DBNull keys are matched.
        /// </summary>
        bool m_bMatchDBNullKeys = false;
        public bool MatchDBNullKeys {
            get {
                return m_bMatchDBNullKeys;
            }
            set {
                if (m_bMatchDBNullKeys == value)
                    return;
                m_bMatchDBNullKeys = value;
                m_aggTable.MatchDBNullKeys = value;
            }
        }
        /// <summary>
        /// Hook called from the DataSource setter after the tables have been rebuilt for the new
        /// provider.
        /// </summary>
        protected virtual void OnBaseTableProviderChanged(object previousProvider) {
        }
        object m_baseTableProvider = null;
        /// <summary>
        /// The setter compares by reference, rebuilds the tables before OnBaseTableProviderChanged
        /// so the hook sees the new aggregated table, and initialises a result table that exists
        /// but has no inner list yet.
        /// </summary>
        public override object DataSource {
            get {
                return m_baseTableProvider;
            }
            set {
                if (m_baseTableProvider == value)
                    return;
                object prev = m_baseTableProvider;
                m_baseTableProvider = value;
                UpdateTables();
                OnBaseTableProviderChanged(prev);
                if (m_resultTable is DataSource && ((DataSource)m_resultTable).InnerList == null) {
                    GetResultTable();
                }
                ReadyStateWatcher.InformInnerPropertyChanged();
                RaiseChanged(AnalysisChangeType.DataChanged, ChangeCategory.RefreshContent | ChangeCategory.RefreshLinkedLayers);
            }
        }

        /// <summary>
        /// Group-by column of the base table; GetDataColumnInfos and AutoGenerateTableColumns use
        /// it for column 0.
        /// </summary>
        string m_groupByColumn = null;
        public virtual string GroupByColumnName {
            get { return m_groupByColumn; }
            set {
                // The comparison is a case-sensitive string comparison; while the current name is
                // null every assignment, null included, runs UpdateTables.
                if (m_groupByColumn != null && m_groupByColumn.Equals(value))
                    return;
                m_groupByColumn = value;

                UpdateTables();
            }
        }

        /// <summary>
        /// When true and GroupByColumnName is null, InternalGetErrors reports a missing-base error.
        /// </summary>
        protected virtual bool IsGroupByColumnNameRequired() {
            return true;
        }

        private double m_lastRealizedMeasurementFactor = 1.0;
        /// <summary>
        /// Maps Analyse Formattierung beachtet kein besonderes Format. Also x -> x.ToString().
        /// </summary>
        private static string s_defaultFormat = string.Empty;
        public static string DefaultFormat {
            get { return s_defaultFormat; }
        }
        /// <summary>
        /// Format overrides keyed by data column index (0-based), not by aggregated column index.
        /// </summary>
        protected FormatSettingDictionary OverriddenFormatSettings {
            get { return m_formatSettings; }
        }
        /// <summary>
        /// A changed override raises FormattingChanged, lets UpdateTables push the converter into
        /// the column through ApplyTypeConverter, and invalidates the result table.
        /// </summary>
        void FormatSettings_ItemChanged(object sender, int key) {
            RaiseChanged(AnalysisChangeType.FormattingChanged, ChangeCategory.Modified);
            UpdateTables();
            InvalidateResultTable();
        }

        /// <summary>
        /// Null removes the override for that data column, so the next GetTypeConverter builds and
        /// stores the default again.
        /// </summary>
        public void SetTypeConverter(int col,TypeConverter tc) {

            if (tc == null) {
                OverriddenFormatSettings.Remove(col);
                return;
            }

            // The null-conditional chain yields a nullable bool; GetValueOrDefault treats a
            // missing value as false, so the assertion only trips for converters loaded from the
            // global assembly cache.
            var b = tc.GetType()?.Assembly?.GlobalAssemblyCache;
            
            TraceHelper.Assert(!(b.GetValueOrDefault()),"Hier sollten keine globalen Typeconverter verwendet werden, weil die Probleme mit der Serialisierung haben.");
            
            OverriddenFormatSettings[col] = tc;
        }

        /// <summary>
        /// Returns the stored override if there is one; otherwise it builds a default from the
        /// aggregated column type and the inner column's converter, stores the result of
        /// CloneIfClonable as an override and returns the default itself. Storing goes through
        /// OverriddenFormatSettings, whose item-changed handler rebuilds the tables; UpdateTables
        /// returns early when it is already running.
        /// </summary>
        public TypeConverter GetTypeConverter(int col) {

            if (m_aggTable == null || m_aggTable.InnerDataSource == null)
                throw new InvalidOperationException();

            // Only the upper bound is checked: with 3 data column names col must be below 3, and
            // it maps to aggregated columns 1 to 3.
            if (col >= DataColumnNames.Count)
                throw new ArgumentOutOfRangeException(string.Format(
                    "Parameter col muss im Bereich [0,{0}] liegen.", DataColumnNames.Count - 1));
            
            Column col1 = AggregatedTable.Columns[col + 1];
            if (col1 == null)
              throw new InvalidOperationException("120932148: AggregatedTable unvollständig.");

            TypeConverter tc = null;
            if (OverriddenFormatSettings.TryGetValue(col,out tc))
                return tc;

            Type tRes = col1.DataType;
            TypeConverter defaultTC = GetDefaultTypeConverter(tRes, col1.InnerColumn?.TypeConverter);
            if (defaultTC != null) {
                SetTypeConverter(col,defaultTC.CloneIfClonable());
            }
            return defaultTC;
        }

        /// <summary>
        /// Diese Funktion liefert Formateinstellungen für Objekte im angegebenen Datentyp. Sie sollte außerdem mit
        /// der Funktion in MatchingRun übereinstimmen.
        /// </summary>
        public static TypeConverter GetDefaultTypeConverter(Type tAggregated, TypeConverter baseConverter) {

            if (tAggregated == null)
                throw new ArgumentNullException("tAggregated");

            if (tAggregated == typeof(object[]) && baseConverter != null) {
                return new ObjectListTypeConverter(baseConverter);
            }

            return (TypeConverter)FormatSettingsProvider.Current.GetDefaultFormatSetting(tAggregated);
        }

        /// <summary>
        /// Default grouping keeps the inner converter; any other mode qualifies only if the mode is
        /// a single-value identity and keeps the type, so a mode whose result type for Int32 is
        /// Double returns false.
        /// </summary>
        static bool CanUseInnerColumnTypeConverter(Column c) {
            AggregatedColumn aggCol = c as AggregatedColumn;
            if (aggCol == null || aggCol.InnerColumn == null)
                return false;
            GroupByMode eGroupMode = aggCol.GroupByMode;
            if (eGroupMode == GroupByMode.Default)
                return true;
            IAggregationMode aggMode = AggregationModeProvider.GetAggregationModeObject((AggregationMode)eGroupMode);
            Type tBase = aggCol.InnerColumn.DataType;
            return aggMode.SingleValueIdentity && aggMode.ResultType(tBase) == tBase;
        }

        /// <summary>
        /// Diese Funktion setzt den TypeConverter der angegebenen DataColumn auf den Spaltentypkonverter der
        /// Basistabelle. Wenn dabei GroupByMode gesetzt ist oder die Aggregationsfunktion einen anderen Typ als das
        /// eingabewertes liefert, dann wird der Typeconverter nicht gesetzt.
        /// </summary>
        public bool SetTypeConverterToInnerConverterIfPossible(int col) {
            if (m_aggTable == null || m_aggTable.InnerDataSource == null)
                throw new InvalidOperationException();

            if (col >= DataColumnNames.Count)
                throw new ArgumentOutOfRangeException(string.Format(
                    "Parameter col muss im Bereich [0,{0}] liegen.", DataColumnNames.Count - 1));

            Column col1 = AggregatedTable.Columns[col + 1];
            if (col1 == null)
                throw new InvalidOperationException("120932148: AggregatedTable unvollständig.");
            if (!CanUseInnerColumnTypeConverter(col1))
                return false;
            System.ComponentModel.TypeConverter tc = col1?.InnerColumn?.TypeConverter;
            if (tc != null) {
                SetTypeConverter(col, tc);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Backing dictionary of OverriddenFormatSettings; ReadXml fills it from "FormatSettings2".
        /// </summary>
        FormatSettingDictionary m_formatSettings = new FormatSettingDictionary();

        /// <summary>
        /// Diese Methode formatiert einen Wert, der nicht in der Quelltabelle vorkommt.
        /// </summary>
        public override string FormatValue(int col, object obj) {
            try {
                if (obj == null)
                    return string.Empty;
                if (obj is string)
                    return (string)obj;
                Column aggCol = null;
                if (col < DataColumnNames.Count) {
                    string s = TranslateDataCoumnNameToAggregatedColumnName(DataColumnNames[col]);
                    aggCol = AggregatedTable.Columns[s];
                }
                if (aggCol == null)
                    return obj.ToString();

                TypeConverter fs = GetTypeConverter(col);
                if (fs != null)
                    return fs.ConvertToString(obj);
                return obj.ToString();
            } catch(Exception e) {
                // Any failure while formatting is traced and the plain ToString result is returned
                // instead of throwing.
                TraceHelper.TraceError(e, true);
                return obj.ToString();
            }
        }

        /// <summary>
        /// Die ist die Liste der aggregation modes, entsprechend den spalten in DataColumnNames.
        /// Wegen des GroupBy ist die erste Spalte immer default.
        /// </summary>
        protected NotifyingCollection<AggregationMode> m_aggregationModes = new NotifyingCollection<AggregationMode>();
        public NotifyingCollection<AggregationMode> AgrregationModes {
            get {
                return m_aggregationModes;
            }
        }

        /// <summary>
        /// Null when no provider is set; otherwise the provider converted through ToDataSource.
        /// </summary>
        public IDataSource BaseTable {
            get {
                if (m_baseTableProvider == null)
                    return null;
                return m_baseTableProvider.ToDataSource();
            }
        }

        public AggregatedTable AggregatedTable {
            get { return m_aggTable; }
        }

        /// <summary>
        /// Returns the first outer column whose inner column has this name, so with a name listed
        /// twice only the first column is found.
        /// </summary>
        public virtual string TranslateDataCoumnNameToAggregatedColumnName(string dataColumnName) {
            return AggregatedTable.GetFirstOuterColumnName(dataColumnName);
        }

        /// <summary>
        /// Table that labels, the result table, dynamic classification and ClearFormatSetting read
        /// from; subclasses may return another table here.
        /// </summary>
        public virtual IDataSource GeoSelectedTable {
            get { return m_aggTable; }
        }

        /// <summary>
        /// Number of elements in the logical layer, cast to int; 0 without a layer.
        /// </summary>
        public int ObjectCount {
            get {
                if (m_layer == null)
                    return 0;
                var ll = m_layer.LogicalLayer;
                return (int)ll.Elements.Count;
            }
        }

        #region dynamische Klassifizierung

        /// <summary>
        /// Hook for subclasses to regenerate their classifications from current data.
        /// </summary>
        protected virtual void UpdateDynamicKlassifizierungen() {
        }

        /// <summary>
        /// Failures are reported rather than rethrown, and the up-to-date checks of classifications
        /// are ignored for the duration.
        /// </summary>
        private void UpdateDynamicKlassifizierungenWithProgress() {
            BeginIgnoreKlassifizierungUpToDate();
            try {
                this.UpdateDynamicKlassifizierungen();
            } catch (Exception e) {
                TraceHelper.TraceAndReportError(e, true, true);
            } finally {
                EndIgnoreKlassifizierungUpToDate();
            }
        }

        /// <summary>
        /// Reentry guard: a nested call returns at once after the assertion.
        /// </summary>
        int _inForcePendingUpdateDynamicKlassifizierung = 0;
        public override void ForcePendingUpdateDynamicKlassifizierung() {
            TraceHelper.Assert(_inForcePendingUpdateDynamicKlassifizierung == 0);
            if (_inForcePendingUpdateDynamicKlassifizierung > 0)
                return;
            if (IsUpdateDynamicKlassifizierungPending) {
                // The pending flag is cleared before the update runs, so a failing update is not
                // retried on every call.
                IsUpdateDynamicKlassifizierungPending = false;
                _inForcePendingUpdateDynamicKlassifizierung++;
                try {
                    UpdateDynamicKlassifizierungenWithProgress();
                } finally {
                    _inForcePendingUpdateDynamicKlassifizierung--;
                }
            }
        }

        /// <summary>
        /// Central reaction to a changed aggregated table: repaints a visible output layer, drops
        /// cached tag infos, marks dynamic classification as pending (GetEditor runs it later) and
        /// raises DataChanged.
        /// </summary>
        protected virtual void OnFinalTableChanged() {
            if (m_analyseLayer != null && m_analyseLayer.Visible) {
                m_analyseLayer.Invalidate();
            }
            if (m_tis != null)
                m_tis.Invalidate();
            IsUpdateDynamicKlassifizierungPending = true;
            RaiseChanged(AnalysisChangeType.DataChanged, ChangeCategory.RefreshContent | ChangeCategory.RefreshLinkedLayers);
        }

        /// <summary>
        /// Returns the column itself as the enumerable of values, or null when the index is past
        /// the last column.
        /// </summary>
        protected virtual IEnumerable GetCurrentDataForDynamicKlassifizierung(int finalColumnIndex) {
            if (GeoSelectedTable == null || finalColumnIndex >= GeoSelectedTable.Columns.Count)
                return null;
            return GeoSelectedTable.Columns[finalColumnIndex];
        }

        /// <summary>
        /// Skips deleted analyses, editing mode, disabled dynamic classification, a null
        /// classification and an index past the last column; an aggregated table without columns
        /// throws. Otherwise the classes are regenerated with the classification's last mode.
        /// </summary>
        protected void UpdateDynamicKlassifizierung(Klassifizierung k, int finalColumnIndex) {
            if (Deleted || EditingMode || !EnableDynamicKlassifizierung || k == null)
                return;
            if (GeoSelectedTable == null)
                return;
            if (finalColumnIndex >= GeoSelectedTable.Columns.Count)
                return;
            if (AggregatedTable.Columns.Count ==0)
                throw new InvalidOperationException("653899864538");
            IEnumerable data = GetCurrentDataForDynamicKlassifizierung(finalColumnIndex);
            if (data != null) {
                KlassifizierungHelper.GenWithLastModeMinimalMinimalChange(k, data);
            }
        }

        #endregion
        
        /// <summary>
        /// Preview notices are ignored; an Invalidate notice is treated like a Reset list change;
        /// the end or cancel of a batch update runs the one deferred OnFinalTableChanged if any
        /// change arrived during the batch.
        /// </summary>
        void aggTable_ExtendedListChanged(object sender, ExtendedListChangedEventArgs e) {
            if (e.ExtendedListChangedType == ExtendedListChangedType.PreviewPropertyDescriptorChanged)
                return;
            // An invalidated table (e.g. a changed Datengebirge setting) counts as a changed final table.
            if (e.ExtendedListChangedType == ExtendedListChangedType.Invalidate)
                aggTable_ListChanged(sender, new ListChangedEventArgs(ListChangedType.Reset, -1));
            if (e.ExtendedListChangedType == ExtendedListChangedType.DataBatchUpdateEnd 
                || e.ExtendedListChangedType == ExtendedListChangedType.DataBatchUpdateCanceled) {
                if (m_bFinalTableChangedWhileBatchUpdating)
                    OnFinalTableChanged();
                m_bFinalTableChangedWhileBatchUpdating = false;
            }
        }

        /// <summary>
        /// Set when the aggregated table changes in editing mode; OnEditingModeFinished runs
        /// OnFinalTableChanged again and clears it.
        /// </summary>
        bool m_bFinalTableChangedWhileEditing = false;
        /// <summary>
        /// Set when the aggregated table changes during a batch update; cleared when the batch ends
        /// or is cancelled.
        /// </summary>
        bool m_bFinalTableChangedWhileBatchUpdating = false;

        /// <summary>
        /// During a batch update the change is only recorded; in editing mode it is recorded and
        /// processed, but property descriptor changes are handled only outside editing mode.
        /// </summary>
        private void aggTable_ListChanged(object sender, ListChangedEventArgs e) {
            TraceHelper.Assert(sender == m_aggTable);
            if (m_aggTable.DataBatchUpdateRunning) {
                m_bFinalTableChangedWhileBatchUpdating = true;
                return;
            }
            if (this.EditingMode)
                m_bFinalTableChangedWhileEditing = true;
            if (!this.EditingMode) {
                if (e.ListChangedType == ListChangedType.PropertyDescriptorChanged) {
                    HandleAggregatesPropertyDescriptorChanged(e.PropertyDescriptor);
                }
            }
            OnFinalTableChanged();
        }

        /// <summary>
        /// Removes the overrides of every column whose descriptor name matches; index i - 1 is used
        /// because column 0 of the table is the group-by column. A null descriptor changes nothing.
        /// </summary>
        protected void ClearFormatSetting(PropertyDescriptor changedPropertyDescriptor) {
            if (changedPropertyDescriptor == null)
                return;
            for(int i=0;i<this.GeoSelectedTable.Columns.Count; i++) {
                if(this.GeoSelectedTable.Columns[i].PropertyDescriptor.Name == changedPropertyDescriptor?.Name) {
                    this.SetTypeConverter(i - 1, null);
                }
            }
        }

        /// <summary>
        /// After a descriptor changes, its format override is dropped and the columns are
        /// regenerated, so type and converter follow the new descriptor.
        /// </summary>
        protected virtual void HandleAggregatesPropertyDescriptorChanged(PropertyDescriptor changedPropertyDescriptor) {
            ClearFormatSetting(changedPropertyDescriptor);
            AutoGenerateTableColumns();
        }

        private bool m_bPendingChangeLayer = false;
        private GeographicLayer m_pendingChangePrevLayer;

        #region Analyse Layer

        /// <summary>
        /// When false, UpdateOutputLayer does nothing and the Layer setter does not re-initialise
        /// an output layer.
        /// </summary>
        protected virtual bool CreateOwnAnalyseLayer {
            get {
                return true;
            }
        }
        
        /// <summary>
        /// Returns 0 after a failed assertion when there is no output layer or container; otherwise
        /// the z-order position chosen by ZOrderHelper.
        /// </summary>
        protected int GetLayerInsertPosition(WindowlessContainer container) {
            if (AnalyseLayer == null || container == null) {
                TraceHelper.Assert(false);
                return 0;
            }
            int i = ZOrderHelper.GetInsertPosition(AnalyseLayer, container.Childs);
            return i;
        }

        protected WindowlessComponent m_analyseLayer;

        /// <summary>
        /// Erzeugt die Layerkomponente für die Ausgabe der Analyse.
        /// </summary>
        protected abstract WindowlessComponent CreateSpecificAnalyseLayer();

        /// <summary>
        /// Wird aufgerufen, wenn die Speziallayer-Komponente erzeugt wird. Z.B. zum setzen von Eigenschaften.
        /// </summary>
        protected abstract void InitializeSpecificAnalyseLayer(WindowlessComponent wc);

        /// <summary>
        /// Hook after the geographic base layer or the output layer has changed.
        /// </summary>
        protected virtual void OnLayerChanged(GeographicLayer previousLayer) { }


        /// <summary>
        /// Hook for a changed key of a logical layer element.
        /// </summary>
        protected virtual void OnLayerKeyChanged(object oldKey, object newKey) { }


        /// <summary>
        /// Liefert den Default-Container für die Outputlayer. Standardmäßig ist das das AreaLayer unter den Flächen.
        /// </summary>
        protected virtual WindowlessContainer GetDefaultOutputLayerContainer() {
            return this.Layer?.GeographicArea;
        }

        /// <summary>
        /// Creates the output layer on first use, copies mask settings at creation, moves it into
        /// the default container when it is new, detached from a control or parented elsewhere, and
        /// otherwise only aligns its location with the base layer.
        /// </summary>
        public override void UpdateOutputLayer() {
            bool bChanged = false;
            bool bCreated = false;
            if (m_layer == null)
                return;
            if (!CreateOwnAnalyseLayer)
                return;
            if (m_analyseLayer == null) {
                bChanged = true;
                m_analyseLayer = CreateSpecificAnalyseLayer();
                bCreated = true;
            }
            InitializeSpecificAnalyseLayer(m_analyseLayer);
            WindowlessContainer wcRef = this.Layer.Parent;
            // True only when both the base layer and the output layer have a parent and the
            // parents differ.
            bool bAnalyseLayerFromAnotherComponent =
                wcRef != null && AnalyseLayer?.Parent != null && wcRef != AnalyseLayer.Parent;
            // Mask and mask mode are copied only when the output layer is created; later mask
            // changes are not copied here.
            if (bCreated) {
                if (AnalyseLayer is IMaskable) {
                    ((IMaskable)AnalyseLayer).Mask = this.Layer.Mask;
                }
                if (AnalyseLayer is IMaskableEx) {
                    ((IMaskableEx)AnalyseLayer).MaskMode = this.Layer.MaskMode;
                }
            }
            if (bCreated || AnalyseLayer.Control == null || bAnalyseLayerFromAnotherComponent) {
                // The layer is removed from its old parent first, so it is never a child of two
                // containers.
                if (AnalyseLayer.Parent != null) {
                    var p = AnalyseLayer.Parent;
                    p.Childs.Remove(AnalyseLayer);
                }
                AnalyseLayer.Location = (Layer).Location;
                WindowlessContainer wcParent = GetDefaultOutputLayerContainer();
                wcParent.AddChild(AnalyseLayer);
                bChanged = true;
            } else {
                AnalyseLayer.Location = (Layer).Location;
            }

            // After any placement change the layer is moved to its z-order position and
            // initialised once more in its final container.
            if (bChanged) {
                WindowlessContainer p = GetDefaultOutputLayerContainer();
                int i = GetLayerInsertPosition(p);
                p.Childs.MoveChildTo(AnalyseLayer, i);
                InitializeSpecificAnalyseLayer(AnalyseLayer);
                RaiseChanged(ChangeCategory.Visibility);
            }
            // The creation event is raised only after the new layer is placed and initialised.
            if (bCreated)
                RaiseAnalyseLayerCreated();
        }

        /// <summary>
        /// Null without a layer or when the logical layer does not implement IReadyState.
        /// </summary>
        protected IReadyState GetLayerAsReadyState() {
            if (m_layer != null)
                return m_layer.LogicalLayer as IReadyState;
            return null;
        }

        /// <summary>
        /// Removes itself from ReadyStateChanged before updating the output layer, so each
        /// subscription triggers one update.
        /// </summary>
        protected void UpdateLayerAfterReadyStateChange(object sender, EventArgs e) {
            IReadyState irs = GetLayerAsReadyState();
            TraceHelper.Assert(irs != null);
            if (irs == null)
                return;
            irs.ReadyStateChanged -= UpdateLayerAfterReadyStateChange;
            UpdateOutputLayer();
        }
        #endregion

        #region Read/Write
        /// <summary>
        /// The count attribute defaults to 0 and each missing mode defaults to Sum; with 0 modes
        /// the list is emptied, and CanBuildTableHierarchy then fails whenever at least one mode is
        /// needed. An unknown mode name makes Enum.Parse throw.
        /// </summary>
        protected void ReadAggregationModes(LTXmlReaderHelper LTReader) {
            int nModes = LTReader.GetAttribute("nAggModes", 0);
            AgrregationModes.BeginInit();
            try {
                AgrregationModes.Clear();
                for (int i = 0; i < nModes; i++)
                    AgrregationModes.Add((AggregationMode)Enum.Parse(typeof(AggregationMode),
                         LTReader.GetAttribute("AggMode" + i.ToString(), AggregationMode.Sum.ToString())));
            } finally {
                AgrregationModes.EndInit();
            }
        }

        /// <summary>
        /// Liest die Formateinstellungen in die Archivversion 6 (ArchiveVersion)
        /// </summary>
        private void ReadFormatSettingsOldStyle(XmlReader reader) {
            LTXmlReaderHelper LTReader = new LTXmlReaderHelper(reader);
            var format8Dict = new _OldStyleFormatSettingDictionary();
            format8Dict.ReadXml(reader);
            for (int i = 0; i < this.DataColumnNames.Count; i++) {
                TypeConverter tc;
                if (format8Dict.TryGetValue(DataColumnNames[i], out tc))
                    SetTypeConverter(i, tc);
            }
        }

        /// <summary>
        /// Yields the base errors first, then a missing group-by column when one is required, then
        /// the last column error.
        /// </summary>
        protected override IEnumerable<ErrorStateItem> InternalGetErrors(bool ready) {
            foreach(var e in base.InternalGetErrors(ready)) {
                yield return e;
            }
            if(IsGroupByColumnNameRequired() && GroupByColumnName == null) {
                yield return new ErrorStateItem(this, ErrorSeverity.Error, Caption, MapbasedAnalysis_Resources.ErrDatengrundlage);
            }
            if(!string.IsNullOrEmpty(_dataColumnError)) {
                yield return new ErrorStateItem(this, ErrorSeverity.Error, Caption, _dataColumnError);
            }
        }

        /// <summary>
        /// Writes the count as "nAggModes" followed by "AggMode0", "AggMode1", and so on, matching
        /// ReadAggregationModes.
        /// </summary>
        protected void WriteAggreationModes(LTXmlWriterHelper LTWriter) {
            LTWriter.WriteAttributeString("nAggModes", AgrregationModes == null ? 0 : AgrregationModes.Count);
            if (AgrregationModes == null)
                return;
            for (int i = 0; i < AgrregationModes.Count; i++)
                LTWriter.WriteAttributeString("AggMode" + i.ToString(), AgrregationModes[i].ToString());
        }

        /// <summary>
        /// Attributes are read first; setting GroupByColumnName here can already run UpdateTables.
        /// The handler for the old "FormatSettings" element is registered before ReadElements so
        /// base reading dispatches it; "FormatSettings2" then fills the index-keyed overrides.
        /// </summary>
        public override void ReadXml(XmlReader reader) {
            LTXmlReaderHelper LTReader = new LTXmlReaderHelper(reader);
            GroupByColumnName = LTReader.GetAttribute("GroupByColumnName", GroupByColumnName);
            DataInspectionOps = LTReader.GetEnumValue<DataInspectionOps>("DataInspectionOps", DataInspectionOps);
            LabellingAnchor = LTReader.GetEnumValue<BriveVik.Drawing.AnchorStyles>("LabellingAnchor", LabellingAnchor);
            TextFormat = LTReader.GetAttribute("MBA_TextFormat", TextFormat);
            TooltipTextFormat = LTReader.GetAttribute("TooltipTextFormat", TooltipTextFormat);
            TooltipsEnabled = LTReader.GetAttribute("TooltipsEnabled", TooltipsEnabled);
            DefaultText = LTReader.GetAttribute("DefaultText", DefaultText);
            UseLayerLabelDefaults = LTReader.GetAttribute("UseLayerLabelDefaults", UseLayerLabelDefaults);
            LastRealizedMeasurementFactor = LTReader.GetAttribute("LastRealizedMeasurementFactor", LastRealizedMeasurementFactor);
            MatchDBNullKeys = LTReader.GetAttribute("MatchDBNullKeys", MatchDBNullKeys);
            IgnoreUnmatchedAreas = LTReader.GetAttribute("IgnoreUnmatchedAreas", IgnoreUnmatchedAreas);
            ReadAggregationModes(LTReader);

            // Older archives keep the format settings by column name.
            LTReader.AddCustomHandler("FormatSettings", ReadFormatSettingsOldStyle);

            LTReader.ReadElements(base.ReadXml);
            LTReader.Read("FormatSettings2", OverriddenFormatSettings);
            // The labelling style is replaced only when the element exists and yields an
            // IMutualTextualStyle.
            IMutualTextualStyle mts = LTReader.Read("LabellingStyle", null) as IMutualTextualStyle;
            if (mts != null)
                LabellingStyle = mts;
            // The result table is restored only when SerializeResultTables is set; otherwise the
            // current one is kept.
            if (SerializeResultTables)
                m_resultTable = LTReader.Read("ResultTable", m_resultTable) as DataSourceBase;
        }

        /// <summary>
        /// Attribute names mirror ReadXml; only the index-keyed "FormatSettings2" form is written,
        /// and type errors of the result table are ignored.
        /// </summary>
        public override void WriteXml(XmlWriter writer) {
            LTXmlWriterHelper LTWriter = new LTXmlWriterHelper(writer);
            LTWriter.WriteAttributeString("GroupByColumnName", GroupByColumnName);
            LTWriter.WriteEnumValue<DataInspectionOps>("DataInspectionOps", DataInspectionOps);
            LTWriter.WriteEnumValue<BriveVik.Drawing.AnchorStyles>("LabellingAnchor", LabellingAnchor);
            LTWriter.WriteAttributeString("MBA_TextFormat", TextFormat);
            LTWriter.WriteAttributeString("TooltipTextFormat", TooltipTextFormat);
            LTWriter.WriteAttributeString("TooltipsEnabled", TooltipsEnabled);
            LTWriter.WriteAttributeString("DefaultText", DefaultText);
            LTWriter.WriteAttributeString("UseLayerLabelDefaults", UseLayerLabelDefaults);
            LTWriter.WriteAttributeString("LastRealizedMeasurementFactor", LastRealizedMeasurementFactor);
            LTWriter.WriteAttributeString("MatchDBNullKeys", this.MatchDBNullKeys);
            LTWriter.WriteAttributeString("IgnoreUnmatchedAreas", this.IgnoreUnmatchedAreas);
            WriteAggreationModes(LTWriter);

            LTWriter.WriteBaseClass(base.WriteXml);
            LTWriter.Write("FormatSettings2", OverriddenFormatSettings, new LTXmlWriterHelper.WriteOptions { OmitTypeAttribute = true });
            LTWriter.Write("LabellingStyle", LabellingStyle);

            LTXmlWriterHelper.WriteOptions rtopts = new LTXmlWriterHelper.WriteOptions();
            rtopts.IgnoreTypeError = true;
            if (SerializeResultTables) {
                LTWriter.Write("ResultTable", m_resultTable, rtopts);
            }
        }
        #endregion

        /// <summary>
        /// Only the labelling font is scaled, by the factor passed as float.
        /// </summary>
        public override void ScaleSizes(double faktor) {
            if (this.LabellingStyle != null && LabellingStyle.Font != null)
                LabellingStyle.Font = LabellingStyle.Font.Scale((float)faktor);
        }

        /// <summary>
        /// Must be above 0; zero or a negative value throws ArgumentOutOfRangeException.
        /// </summary>
        public override double LastRealizedMeasurementFactor {
            get {
                return m_lastRealizedMeasurementFactor;
            }
            set {
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("LastRealizedMeasurementFactor muss größer 0 sein.");
                m_lastRealizedMeasurementFactor = value;
            }
        }

        /// <summary>
        /// A metric is returned only while the base layer is attached to a control.
        /// </summary>
        public override BriveVik.Common.Graphics.Metric.IMetric GetLayoutMetric() {
            if(Layer?.Control != null)
                return Layer.LayoutMetric;
            return null;
        }

        /// <summary>
        /// The output layer is bound only if its type has a public property named "Analyse"; a set
        /// DataSource must be an ILTComponent, or the cast throws.
        /// </summary>
        public override List<BindingDescriptor> GetBindingDesriptors() {
            List<BindingDescriptor> l = new List<BindingDescriptor>();
            if (AnalyseLayer != null && AnalyseLayer.GetType().GetProperty("Analyse") != null)
                l.Add(new AnalysisLayerBindingDescriptor(this, AnalyseLayer));
            if (m_layer != null)
                l.Add(new AnalysisBaseLayerBindingDescriptor(this, m_layer));
            if (this.DataSource != null)
                l.Add(new AnalysisDataSourceBindingDescriptor(this, (ILTComponent)this.DataSource));
            return l;
        }

        /// <summary>
        /// Null when there are no data columns or no table, or when the aggregated table has no row
        /// for the key.
        /// </summary>
        public IKeyData GetData(object key) {
            if (DataColumnNames == null || this.m_aggTable == null)
                return null;
            if (!m_aggTable.ContainsKey(key))
                return null;
            return new KeyData(this, key);
        }

        protected override void OnEditingModeEntered() {
            base.OnEditingModeEntered();
        }
        
        /// <summary>
        /// Replays a layer change and a table change held back during editing, then repaints the
        /// output layer.
        /// </summary>
        protected override void OnEditingModeFinished() {
            base.OnEditingModeFinished();
            if (this.m_bPendingChangeLayer) {
                OnLayerChanged(m_pendingChangePrevLayer);
            }
            if (m_bFinalTableChangedWhileEditing) {
                OnFinalTableChanged();
                m_bFinalTableChangedWhileEditing = false;
            }
            if (m_analyseLayer != null)
                m_analyseLayer.Invalidate();
        }
        #region IIndexedOutputObjectsAnalysis Member


        /// <summary>
        /// Maps an element index to its key; a layer must be set.
        /// </summary>
        public object ObjectID(int n) {
            return m_layer.LogicalLayer.Elements[(uint)n].Key;
        }

        /// <summary>
        /// -1 when no element has this key.
        /// </summary>
        public int ObjectIndex(object id) {
            ILayerElement el = this.m_layer.LogicalLayer.Elements[id];
            if (el != null)
                return (int)el.Index;
            return -1;
        }

        /// <summary>
        /// Object IDs are the element keys of the layer, so they stay valid across sessions.
        /// </summary>
        public bool HasPersistentObjectIDs {
            get {
                return true;
            }
        }

        /// <summary>
        /// Object IDs correspond to values of the group-by column.
        /// </summary>
        public virtual string IDColumn { get { return this.GroupByColumnName; } }

        #endregion

        /// <summary>
        /// Null unless the base layer implements IPhysicalKey.
        /// </summary>
        string IPhysicalKey.GetPhysicalKey() {
            return (this.Layer as IPhysicalKey)?.GetPhysicalKey();
        }

        #region IAnalysis
        /// <summary>
        /// Runs a pending classification update first, so the editor opens on current classes;
        /// subclasses supply the editor through InternalGetEditor.
        /// </summary>
        public sealed override AnalysisEditor GetEditor() {
            if (this.IsUpdateDynamicKlassifizierungPending) {
                ForcePendingUpdateDynamicKlassifizierung();
            }
            return InternalGetEditor();
        }
        protected virtual AnalysisEditor InternalGetEditor() {
            return null;
        }
        #endregion

        #region ITagExpander Member

        /// <summary>
        /// Tag expansion reads the base table and keys it by the group-by column.
        /// </summary>
        object ITagExpanderExt.DataSource { get { return BaseTable; } }
        string ITagExpanderExt.KeyColumns { get { return GroupByColumnName; } }

        /// <summary>
        /// Prefers the macro support of the text layer's logical layer and falls back to the base
        /// layer's.
        /// </summary>
        IAreaBasedMacroSupport GetMacroSupport() {
            IAreaBasedMacroSupport macroSupport = null;
            if (this.TextLayer != null) {
                macroSupport = TextLayer.LogicalLayer as IAreaBasedMacroSupport;
            }
            if (macroSupport == null)
                macroSupport = Layer?.LogicalLayer as IAreaBasedMacroSupport;
            return macroSupport;
        }

        /// <summary>
        /// Looks a column up by name first and by caption second; with several equal captions the
        /// first wins, and null is returned when neither matches.
        /// </summary>
        internal static Column GetColumnForTag(IDataSource ds, Tag t) {
            if(ds == null)
                throw new ArgumentNullException(nameof(ds));
            if(t == null)
                throw new ArgumentNullException(nameof(t));

            Column res = ds.Columns[t.ColumnName];
            if (res != null)
                return res;
            // Wenn die Spalte nicht über den Namen gefunden wird, dann Suche über die Spaltenbeschriftung (Caption).
            res = ds.Columns.Where(_col => _col.Caption == t.ColumnCaption).FirstOrDefault();
            return res;
        }

        /// <summary>
        /// Cache of per-tag infos plus the macro support and group-by key type; cleared through
        /// Invalidate after column regeneration and table changes.
        /// </summary>
        TagInfoStore m_tis;

        /// <summary>
        /// Fills macro support and key type once per cache state; while no macro support is found
        /// they are looked up again on every call. GetTagInfo(null) only initialises the cache and
        /// returns null.
        /// </summary>
        TagInfo GetTagInfo(Tag t) {
            if (m_tis == null) {
                m_tis = new TagInfoStore();
            }
            TagInfo ti;
            if (m_tis.MacroSupport == null) {
                m_tis.MacroSupport = GetMacroSupport();
                Column groupByColumn = AggregatedTable.Columns[CnstAreaColumnName];
                // The key type falls back to string when the aggregated table has no "Gebiet"
                // column.
                m_tis.GroupByColumnType = groupByColumn?.DataType ?? typeof(string);
            }
            if (t == null)
                return null;
            
            ti = m_tis.GetTagInfo(t);
            if (ti != null)
                return ti;

            ti = new TagInfo();
            // A macro name counts as a map macro unless the tag explicitly requires an aggregation
            // mode.
            ti.IsMapMacro = IsMapMacro(t.ColumnName) && t.AggregationModeRequired != Tag.TriBool.True;
            ti.IsDefaultMacro = t.ColumnName.Equals(StandardbeschriftungD) || t.ColumnName.Equals(StandardbeschriftungEN);
            // Bracked wraps the name, so "Gebiet" becomes "[Gebiet]".
            ti.BrackedMacro = Bracked(t.ColumnName);
            // Non-macro tags resolve to a base-table column; without a mode on the tag Sum is
            // used, and the tag is invalid when the column is missing or the mode cannot be used
            // for its type.
            if (!ti.IsMapMacro) {
                Column c = BaseTable == null || t == null ? null : GetColumnForTag(BaseTable, t);
                ti.PropertyDescriptor = c?.PropertyDescriptor;
                AggregationMode mode = AggregationMode.Sum;
                if (t.AggregationMode != null)
                    mode = t.AggregationMode.Value;
                ti.AggregationModeObject = AggregationModeProvider.GetAggregationModeObject(mode);
                ti.IsInvalidAggregationMode = c == null || !ti.AggregationModeObject.CanUseFor(c.DataType);
                if (ti.PropertyDescriptor != null) {
                    ti.TypeConverter = AggregatedDataSource.GetAggregatedTypeConverter((GroupByMode)mode, 
                        ti.PropertyDescriptor.PropertyType,c.TypeConverter);
                }
            }
            m_tis.SetTagInfo(t, ti);
            return ti;
        }

        /// <summary>
        /// Converts the key to the group-by column type (DBNull is kept), so a key "5" becomes 5
        /// for an Int32 column; a key that cannot be converted makes ChangeType throw. Returns the
        /// base-table row indices of that group, or an empty array when the group-by column or the
        /// group is missing.
        /// </summary>
        protected virtual int[] GetBaseTableIndicesForKey(object key) {
            GetTagInfo(null);
            var key1 = key is DBNull ? key : Convert.ChangeType(key, m_tis.GroupByColumnType);
            Column bycolumn = BaseTable.Columns[GroupByColumnName];
            GroupingElement ge = bycolumn != null ? BaseTable.FindAny(bycolumn, typeof(LTKeyComparerIndex), key1) : null;
            if (ge != null) {
                return ge.Values.ToArray();
            }
            return new int[] { };
        }

        /// <summary>
        /// Hook: a non-null pair from a subclass takes precedence over all other tag handling.
        /// </summary>
        protected virtual TagValuePair ExpandCustomTag(object key, Tag tag) {
            return null;
        }

        /// <summary>
        /// Lazy iterator: each tag is handled by the first matching case in order: custom tag,
        /// invalid mode, default labelling, map macro, then aggregation of base rows. Row indices
        /// are looked up once per call and shared by all aggregated tags; a layer must be set.
        /// </summary>
        IEnumerable<TagValuePair> ITagExpander.ExpandTags(object key, IEnumerable<Tag> tags) {
            var elem = Layer.LogicalLayer.Elements[key];
            int[] indizes = null;
            foreach (Tag t in tags) {
                var ti = GetTagInfo(t);
                var tvp = ExpandCustomTag(key, t);
                if (tvp != null) {
                    yield return tvp;
                } else if (ti.IsInvalidAggregationMode)
                    yield return TagValuePair.CreateErrorResult(t);
                else if (ti.IsDefaultMacro && elem != null) {
                    string sDefaultLabeling = GetStandardbeschriftung(elem.Index);
                    yield return new TagValuePair(t, sDefaultLabeling);
                } else if (ti.IsMapMacro && m_tis.MacroSupport != null && elem != null) {
                    var v = m_tis.MacroSupport.ExpandTags(key, new Tag[] { t }).FirstOrDefault();
                    yield return v;
                } else {
                    var pd = ti.PropertyDescriptor;
                    if (pd != null) {
                        if (indizes == null)
                            indizes = GetBaseTableIndicesForKey(key);
                        // Reads the tag's column from each row of the group and aggregates the
                        // values with the tag's mode.
                        var vals = indizes.Select(_idx => pd.GetValue(BaseTable[_idx])).ToArray();
                        object res = ti.AggregationModeObject.Calc(vals);
                        // When rows exist but the aggregate is null, GetAllDBNullValue supplies
                        // the value; with no rows the aggregate is kept as it is.
                        if (indizes.Length > 0 && res == null)
                            res = GetAllDBNullValue();
                        TypeConverter tc = ti.TypeConverter;
                        yield return new TagValuePair(t, res, tc);
                    } else {
                        yield return TagValuePair.CreateErrorResult(t);
                    }
                }
            }
        }

        /// <summary>
        /// Value for a group whose rows gave a null aggregate; null by default.
        /// </summary>
        protected virtual object GetAllDBNullValue() {
            return null;
        }

        #endregion

        #region IAnalysisPaint Member

        /// <summary>
        /// Clears all cached transforms on each draw pass and stores the text layer's transforms
        /// only when layer label defaults are on and both layers exist.
        /// </summary>
        private void CalcAnalyseLayerToTextLayerTransform() {
            InvalidateCachedTransforms();
            if (m_bUseLayerLabelDefaults && AnalyseLayer != null && TextLayer != null) {
                m_TextLayerCompositeTransform = TextLayer.CompositeTransform;
                m_TextLayerInverseCompositeTransform = TextLayer.InverseCompositeTransform;
            }
        }

        /// <summary>
        /// Refreshes the cached text layer transforms once per draw pass.
        /// </summary>
        public void BeginDraw(AnalysisPaintArgs paintArgs) {
            CalcAnalyseLayerToTextLayerTransform();
        }

        public void EndDraw(AnalysisPaintArgs paintArgs) {
        }

        /// <summary>
        /// Format reused for each padding measurement; it is passed to DrawStringWithLayerDefs
        /// without a graphics object.
        /// </summary>
        StringFormat s_sfForLabelPadding = StringFormat.GenericTypographic;

        /// <summary>
        /// Objects smaller than 3 units on the device get 5% of their height (a height of 40 gives
        /// 2). Otherwise the padding is 10% of the measured height of "W" in the text layer style,
        /// or 10% of the own font size, capped by MaxLabelPadding: size 12 gives 1.2, which a cap
        /// of 1 lowers to 1.
        /// </summary>
        protected virtual float GetLabelPadding(DrawAnalysisLabelArgs labellingArgs) {
            float faktor = labellingArgs.GraphicsTransform.TransformSize(labellingArgs.ObjectBounds.Height);
            if (faktor < 3)
                return labellingArgs.ObjectBounds.Height * 0.05f;
            StringFormat sf = s_sfForLabelPadding;
            RectangleF rtH;
            float fPaddingMax = 0;
            if (DrawStringWithLayerDefs(null,labellingArgs.GraphicsTransform,labellingArgs.StylingContext, labellingArgs.GetTransformToOtherComponent,labellingArgs.ObjectIndex, "W",
                 PointF.Empty, sf, out rtH,labellingArgs.SignatureAdaptionScale)) {
                fPaddingMax = rtH.Height * 0.1f;
            } else {
                fPaddingMax = LabellingStyle.Font.Size * 0.1f;
            }
            return Math.Min(labellingArgs.MaxLabelPadding, fPaddingMax);
        }

        #region Transformationsprahse: Layer zu OnPaint-Zeitpunkt
        /// <summary>
        /// Text layer transforms cached by CalcAnalyseLayerToTextLayerTransform; null when layer
        /// label defaults are not in use.
        /// </summary>
        Matrix m_TextLayerCompositeTransform = null;
        Matrix m_TextLayerInverseCompositeTransform = null;
        Matrix m_lastGraphicsTransform = null;
        Matrix m_lastCurrentGraphicsToTextLayerTransform = null;

        /// <summary>
        /// Resets all four cached matrices; called at the start of each draw pass.
        /// </summary>
        private void InvalidateCachedTransforms() {
            m_TextLayerCompositeTransform = null;
            m_TextLayerInverseCompositeTransform = null;
            m_lastGraphicsTransform = null;
            m_lastCurrentGraphicsToTextLayerTransform = null;
        }

        private Matrix GetCurrentGraphicsToTextLayerTransform(IGraphics g) {
            using (Matrix mG = g.Transform) {
                if (mG.Equals(m_lastGraphicsTransform))
                    return m_lastCurrentGraphicsToTextLayerTransform;
                m_lastGraphicsTransform = g.Transform;
                m_lastCurrentGraphicsToTextLayerTransform = g.Transform;
                m_lastCurrentGraphicsToTextLayerTransform.Multiply(this.m_TextLayerInverseCompositeTransform, MatrixOrder.Append);
                return m_lastCurrentGraphicsToTextLayerTransform;
            }
        }
        #endregion

        /// <summary>
        /// Draws, or measures when g is null, with the text layer element's own style. Returns
        /// false when layer defaults are off, there is no text layer, no transform callback or
        /// transform, or the element cannot draw with its own style; DrawLabel then uses the own
        /// style.
        /// </summary>
        private bool DrawStringWithLayerDefs(IGraphics g, Matrix mGraphics,
            IStylingContext displayContext, Func<WindowlessComponent, Matrix> getTransformToOtherComponent, int nObjIdx, string s, 
            PointF fpt,
            StringFormat sf, out RectangleF rtResult, float fScale) {
            rtResult = RectangleF.Empty;
            if (!m_bUseLayerLabelDefaults)
                return false;
            if (TextLayer == null)
                return false;
            if (getTransformToOtherComponent == null)
                return false;
            Matrix transformLayerToTextLayer = getTransformToOtherComponent(this.TextLayer);
            if (transformLayerToTextLayer == null)
                return false;
            var dwos = TextLayer.LogicalLayer.Elements[(uint)nObjIdx] as IDrawTextWithOwnStyle;
            if (dwos == null)
                return false;
            // For measuring, a desktop graphics object with the given transform is created, the
            // line alignment is mirrored for it, and it is disposed at the end.
            bool bDisposeG = g == null;
            if (bDisposeG) {
                g = Desktop.GetGraphics();
                g.Transform = mGraphics;
                sf.LineAlignment = BriveVik.Common.Graphics.Transformation.Mirroring.MirrorAlignment(sf.LineAlignment);
            }

            // A scale other than 1 appends a scale of 1 / fScale about the anchor point to a
            // clone, so the callback's matrix is not modified; fScale 2 halves the text around
            // fpt.
            if (fScale != 1) {
                transformLayerToTextLayer = transformLayerToTextLayer.Clone();
                transformLayerToTextLayer.Multiply(
                    Scaling.GetScaleMatrix(fpt, 1 / fScale), MatrixOrder.Append);
            }
            var graphicsState = GraphicsStateHelper.SaveTransform(g);
            try {
                // The anchor is mapped into text layer space and the inverse is prepended to the
                // graphics transform, so drawing in text layer coordinates lands at the analysis
                // position; the styling context is scaled by M11 and the result rectangle is
                // mapped back with the inverse.
                Matrix m = g.Transform;
                var m2 = transformLayerToTextLayer.Inverted();

                fpt = fpt.TransformPoint(transformLayerToTextLayer);
                m.Multiply(m2, MatrixOrder.Prepend);
                g.Transform = m;
                
                var sc = displayContext.CreateForScaledOutput(transformLayerToTextLayer.M11);
                DrawWithStyleArgs args = new DrawWithStyleArgs(g, sc, s, fpt, bDisposeG, sf);
                rtResult = dwos.DrawWithStyle(args);
                rtResult = rtResult.TransformRect(m2);
            } finally {
                // The graphics transform is restored even when drawing throws.
                GraphicsStateHelper.RestoreTransform(g, graphicsState);
            }
            if (bDisposeG) {
                g.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Uses the analysis' own style, which must be a BasicTextualStyle2 in points. With no
        /// graphics object it only measures on a temporary desktop graphics; when drawing, rtResult
        /// stays empty.
        /// </summary>
        private bool DrawStringWithOwnDefs(IGraphics g, Matrix mGraphics,
            IStylingContext stylingContext, string s, PointF fpt, StringFormat sf, out RectangleF rtResult, float fScale) {
            rtResult = RectangleF.Empty;
            if (LabellingStyle == null)
                return false;
            TraceHelper.Assert(LabellingStyle.Unit == Units.Point,"Hier wird Unit Points fest erwartet.");
            BasicTextualStyle2 bts = LabellingStyle as BasicTextualStyle2;
            if (bts == null)
                return false;
            if (g == null) {
                IGraphics g2 = Desktop.GetGraphics();
                g2.Transform = mGraphics;
                rtResult = bts.MeasureString(g2, stylingContext, s, fpt, sf, fScale);
                g2.Dispose();
                return true;
            }
            // Styles with draw support get the horizontal and vertical alignment from the string
            // format as overrides; other styles draw directly.
            var bts2 = LabellingStyle as ITextualStyleDrawSupport;
            if (bts2 != null) {
                TextualStyleDrawArgs args = new TextualStyleDrawArgs(g, s, fpt);
                args.StylingContext = stylingContext;
                args.OffsetRectByAlignment = true;
                args.OverrideHorizontalAlignment = sf.Alignment;
                args.OverrideVerticalAlignment = sf.LineAlignment;
                args.OffsetRectByAlignment = false;
                bts2.DrawString(args);
            } else
                bts.DrawString(g, s, fpt, sf, fScale, true);
            return true;
        }
        #endregion

        /// <summary>
        /// Draws (or, with MeasureOnly, only measures) the label of an object beside its bounds, on the
        /// side the anchor names, with the text layer's style when the layer defaults are used and
        /// with the analysis' own labelling style otherwise. Returns the rectangle of the label.
        /// </summary>
        public virtual RectangleF DrawLabel(DrawAnalysisLabelArgs labellingArgs) {
            // The anchor from the arguments falls back to LabellingAnchor, and the bounds grow by
            // the padding on every side: 100×40 with padding 2 becomes 104×44, shifted by -2. With
            // MeasureOnly no graphics object is passed, which makes both draw helpers measure.
            if (labellingArgs == null)
                throw new ArgumentNullException(nameof(labellingArgs));
            string text = GetObjectLabel(labellingArgs.ObjectIndex);
            if (string.IsNullOrEmpty(text))
                return RectangleF.Empty;

            BriveVik.Drawing.AnchorStyles anchor = labellingArgs.LabellingAnchor.ToAnchorStyles(LabellingAnchor);
            RectangleF rect = labellingArgs.ObjectBounds;
            float fPadding = GetLabelPadding(labellingArgs);
            rect.Inflate(fPadding, fPadding);

            StringFormat sf = null;
            // Creates the string format and the anchor point from the inflated rectangle; the
            // format is disposed in the finally block.
            BriveVik.Common.Graphics.Labelling.LabellingHelper.InitFromAnchor(rect, anchor, ref sf, out PointF fpt, false);
            try {
                IGraphics g = labellingArgs.MeasureOnly ? null : labellingArgs.Graphics;
                RectangleF rtResult;
                if (DrawStringWithLayerDefs(g, labellingArgs.GraphicsTransform, labellingArgs.StylingContext,
                        labellingArgs.GetTransformToOtherComponent, labellingArgs.ObjectIndex, text, fpt, sf, out rtResult,
                        labellingArgs.SignatureAdaptionScale))
                    return rtResult;
                if (DrawStringWithOwnDefs(g, labellingArgs.GraphicsTransform, labellingArgs.StylingContext, text, fpt, sf,
                        out rtResult, labellingArgs.SignatureAdaptionScale))
                    return rtResult;
                return RectangleF.Empty;
            } finally {
                sf.Dispose();
            }
        }

        #region Beschriftung
        /// <summary>
        /// Subclasses return false when they cannot label; SupportsLabelling reports this value.
        /// </summary>
        protected virtual bool InternalGetSupportsLabelling() {
            return true;
        }
        public bool SupportsLabelling() {
            return InternalGetSupportsLabelling();
        }
        /// <summary>
        /// Defaults to Middle; a change refreshes content, raises a property change and repaints
        /// the layer.
        /// </summary>
        BriveVik.Drawing.AnchorStyles m_labellingAnchor = BriveVik.Drawing.AnchorStyles.Middle;
        public BriveVik.Drawing.AnchorStyles LabellingAnchor {
            get { return m_labellingAnchor; }
            set {
                if (this.LabellingAnchor == value)
                    return;
                var oldval = LabellingAnchor;
                m_labellingAnchor = value;
                RaiseChanged(AnalysisChangeType.DetailsChanged, ChangeCategory.RefreshContent);
                RaisePropertyChanged("LabellingAnchor", oldval, LabellingAnchor);
                InvalidateLayer();
            }
        }

        /// <summary>
        /// Only BasicTextualStyle2 or null is accepted; other styles throw NotImplementedException.
        /// The property change listener moves from the old style to the new one.
        /// </summary>
        public IMutualTextualStyle LabellingStyle {
            get { return m_labellingStyle; }
            set {
                if (m_labellingStyle == value)
                    return;
                if (value != null && !(value is BriveVik.Maps.Layout.Styles.BasicTextualStyle2)) {
                    throw new NotImplementedException("Die Funktionalität ist nur für BasicTextualStyle2 implementiert.");
                }
                IMutualTextualStyle oldVal = LabellingStyle;
                DetachLabellingStyle();
                m_labellingStyle = value;
                AttachLabellingStyle();
                RaiseChanged(AnalysisChangeType.DetailsChanged, ChangeCategory.RefreshContent);
                RaisePropertyChanged("LabellingStyle", oldVal, LabellingStyle);
            }
        }

        /// <summary>
        /// The style is expected to implement INotifyPropertyChanged; its changes refresh and
        /// repaint labels.
        /// </summary>
        void AttachLabellingStyle() {
            if (this.LabellingStyle == null)
                return;
            (this.LabellingStyle as INotifyPropertyChanged).PropertyChanged += LabellingStyle_PropertyChanged;
        }

        void DetachLabellingStyle() {
            if (this.LabellingStyle == null)
                return;
            (this.LabellingStyle as INotifyPropertyChanged).PropertyChanged -= LabellingStyle_PropertyChanged;
        }

        /// <summary>
        /// Any property change of the style refreshes content and repaints the layer.
        /// </summary>
        void LabellingStyle_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            RaiseChanged(AnalysisChangeType.DetailsChanged, ChangeCategory.RefreshContent);
            InvalidateLayer();
        }

        IMutualTextualStyle m_labellingStyle;
        /// <summary>
        /// Assigns the field directly, so no change events are raised while the constructor runs.
        /// </summary>
        void InitLabelling() {
            m_labellingStyle = new BasicTextualStyle2() { Unit = Units.Point, AllowUserEditUnit = 1};
            AttachLabellingStyle();
        }

        /// <summary>
        /// The getter reports false whenever no text layer is found, whatever the stored flag is;
        /// the setter compares the stored flag.
        /// </summary>
        bool m_bUseLayerLabelDefaults = true;
        public bool UseLayerLabelDefaults {
            get {
                if (TextLayer == null)
                    return false;
                return m_bUseLayerLabelDefaults;
            }
            set {
                if (m_bUseLayerLabelDefaults == value)
                    return;
                var oldVal = UseLayerLabelDefaults;
                m_bUseLayerLabelDefaults = value;
                RaiseChanged(AnalysisChangeType.DetailsChanged, ChangeCategory.RefreshContent);
                RaisePropertyChanged("UseLayerLabelDefaults", oldVal, UseLayerLabelDefaults);
                InvalidateLayer();
            }
        }

        public bool CanUseLayerLabelDefaults { get { return true; } }

        /// <summary>
        /// Receives the same data source as the aggregated table in UpdateTables.
        /// </summary>
        AggregatedTable m_aggTabLabels = new AggregatedTable();

        /// <summary>
        /// Depth-first search: compound layers are searched recursively without the family check,
        /// and a candidate must be an area text layer on the same physical layer (and, when
        /// checkFamilyID is set, of the same family). A comparison that throws skips the candidate;
        /// the first match is returned.
        /// </summary>
        private static GeographicLayer SearchTextLayer(WindowlessContainer parent, GeographicLayer compatibleLayer, bool checkFamilyID) {
            if (parent == null)
                return null;
            foreach (WindowlessComponent c in parent.Childs) {
                if (c is CompoundLayer) {
                    var tl = SearchTextLayer((CompoundLayer)c, compatibleLayer, false);
                    if (tl != null)
                        return tl;
                }
                GeographicLayer gal = c as GeographicLayer;
                if (gal != null && gal.LogicalLayer is ILogicalAreatextLayer) {
                    try {
                        if (checkFamilyID && gal.LogicalLayer.FamilyID != compatibleLayer.LogicalLayer.FamilyID)
                            continue;
                        if (!object.Equals(gal.LogicalLayer.PhysicalLayer, compatibleLayer.LogicalLayer.PhysicalLayer))
                            continue;
                    } catch {
                        continue;
                    }
                    return gal;
                }

            }
            return null;
        }

        /// <summary>
        /// Dropped by the Layer setter and Dispose; a failed search is not cached, so it is
        /// repeated on each access.
        /// </summary>
        GeographicLayer m_cachedTextLayer = null;
        
        /// <summary>
        /// Tries a text layer of the same family first and falls back to any area text layer on the
        /// same physical layer.
        /// </summary>
        GeographicLayer TextLayer {
            get {
                if (m_cachedTextLayer != null)
                    return m_cachedTextLayer;
                if (Layer == null)
                    return null;
                m_cachedTextLayer = SearchTextLayer(this.Layer.GeographicArea, this.Layer, true);
                if (m_cachedTextLayer == null)
                    m_cachedTextLayer = SearchTextLayer(this.Layer.GeographicArea, this.Layer, false);
                return m_cachedTextLayer;
            }
        }
        #endregion

        #region Texteigenschaften
        /// <summary>
        /// Empty by default, so no label text until a template is set.
        /// </summary>
        string m_textFormat = MapBasedAnalysis.DefaultFormat;
        string m_defaultText = MapbasedAnalysis_Resources.AbkKeineAngabe;

        /// <summary>
        /// When true, a null base table passes the assertion in AvailableLabellingColumns.
        /// </summary>
        protected virtual bool AllowBaseTableNull {
            get { return false; }
        }

        /// <summary>
        /// The string builder gets the new template before the hook and events run, so listeners
        /// already see the new text.
        /// </summary>
        public string TextFormat {
            get {
                return m_textFormat;
            }
            set {
                if (TextFormat == value)
                    return;
                var oldVal = m_textFormat;
                m_textFormat = value;
                UpdateTaggedStringBuilder();
                OnTextFormatChanged(oldVal);
                RaiseChanged(AnalysisChangeType.DetailsChanged, ChangeCategory.RefreshContent);
                RaisePropertyChanged("TextFormat", oldVal, TextFormat);
                InvalidateLayer();
            }
        }

        protected virtual void OnTextFormatChanged(string previousTextFormat) {
        }



        /// <summary>
        /// The default text is shared by the label and the tooltip builder.
        /// </summary>
        public string DefaultText {
            get {
                return m_defaultText;
            }
            set {
                if (DefaultText == value)
                    return;
                var oldVal = m_defaultText;
                m_defaultText = value;
                UpdateTaggedStringBuilder();
                RaiseChanged(AnalysisChangeType.DetailsChanged, ChangeCategory.RefreshContent);
                RaisePropertyChanged("DefaultText", oldVal, DefaultText);
                InvalidateLayer();
            }
        }

        /// <summary>
        /// Empty when there is no base table.
        /// </summary>
        public IEnumerable<Column> AvailableLabellingColumns {
            get {
                TraceHelper.Assert(BaseTable != null || AllowBaseTableNull);
                if (BaseTable == null)
                    return Array.Empty<Column>();
                return BaseTable.Columns.AsEnumerable();
            }
        }

        protected TaggedStringBuilder m_tsbBeschriftung = new TaggedStringBuilder();

        /// <summary>
        /// Both builders expand tags through this analysis; called from the constructor and from
        /// every text setting.
        /// </summary>
        private void UpdateTaggedStringBuilder() {
            m_tsbBeschriftung.TagExpander = this;
            m_tsbBeschriftung.TextTemplate = m_textFormat;
            m_tsbBeschriftung.DefaultText = DefaultText;
            m_tsbTooltip.TagExpander = this;
            m_tsbTooltip.TextTemplate = m_tooltipTextFormat;
            m_tsbTooltip.DefaultText = DefaultText;
        }

        /// <summary>
        /// Diese Funktion liefert den Namen der Standardbeschriftung bzw. der Eingabecolumn.
        /// </summary>
        protected string StandardbeschriftungD { get { return "Standardbeschriftung"; } }
        /// <summary>
        /// Both names are recognised as the default labelling macro whatever the UI culture is.
        /// </summary>
        protected string StandardbeschriftungEN { get { return "DefaultLabeling"; } }

        /// <summary>
        /// Liefert abhängig von der Anzeigesprache "Standardbeschriftung" bzw "DefaultLabeling".
        /// </summary>
        protected string Standardbeschriftung {
            get {
                if (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
                    return StandardbeschriftungD;
                return StandardbeschriftungEN;
            }
        }

        /// <summary>
        /// Sorgt dafür, dass ein Name in eckigen Klammer steht.
        /// </summary>
        public static string Bracked(string s) {
            return string.Format("[{0}]", s);
        }

        /// <summary>
        /// Starts from the text layer element's name and lets AreaTextPaint handlers replace it;
        /// null without a text layer. Relies on the text layer, found on the same physical layer,
        /// using the same element indices as Layer.
        /// </summary>
        protected virtual string GetStandardbeschriftung(uint nObjIndex) {
            if (this.TextLayer == null)
                return null;
            ILogicalAreatextLayer tl = TextLayer.LogicalLayer as ILogicalAreatextLayer;
            AreaTextPaintEventArgs e = new AreaTextPaintEventArgs(tl.Elements[nObjIndex].Key.ToString(), nObjIndex);
            INameProperty nameProp = tl.Elements[nObjIndex] as INameProperty;
            e.Text = nameProp?.Name;
            if (tl.AreaTextPaint != null)
                tl.AreaTextPaint(this, e);
            return e.Text;
        }

        /// <summary>
        /// True when the label template is null, empty or whitespace.
        /// </summary>
        protected bool AllObjectLabelsAreEmpty {
            get {
                return string.IsNullOrWhiteSpace(m_tsbBeschriftung.TextTemplate);
            }
        }

        /// <summary>
        /// Maps the element index to its key and lets the label builder expand the template for
        /// that key through ExpandTags.
        /// </summary>
        public string GetObjectLabel(int nObjIdx) {
            var key = this.Layer.LogicalLayer.Elements[(uint)nObjIdx].Key;
            string s1 = m_tsbBeschriftung.GetText(key);
            return s1;
        }

        #endregion

        #region Tooltips

        /// <summary>
        /// True for both default labelling names and for any exact, case-sensitive match among the
        /// predefined macros of the text or base layer.
        /// </summary>
        bool IsMapMacro(string s) {
            if (s.Equals(this.StandardbeschriftungD) || s.Equals(this.StandardbeschriftungEN)) return true;
            IAreaBasedMacroSupport macroSupport = null;
            if (this.TextLayer != null) {
                macroSupport = TextLayer.LogicalLayer as IAreaBasedMacroSupport;
            }
            if (macroSupport == null)
                macroSupport = Layer.LogicalLayer as IAreaBasedMacroSupport;
    
            if (macroSupport == null)
                return false;
            foreach (string sPredefined in macroSupport.PredefinedMacros)
                if (s.Equals(sPredefined))
                    return true;
            return false;
        }

        /// <summary>
        /// Null until set or read from XML; the tooltip builder uses it as its template.
        /// </summary>
        string m_tooltipTextFormat;

        /// <summary>
        /// Raises only a Modified change and does not repaint, since tooltips are not drawn on the
        /// layer.
        /// </summary>
        public string TooltipTextFormat {
            get {
                return m_tooltipTextFormat;
            }
            set {
                if (TooltipTextFormat == value)
                    return;
                var oldVal = m_tooltipTextFormat;
                m_tooltipTextFormat = value;
                UpdateTaggedStringBuilder();
                RaiseChanged(AnalysisChangeType.DetailsChanged, ChangeCategory.Modified);
                RaisePropertyChanged("TooltipTextFormat", oldVal, TooltipTextFormat);
            }
        }

        /// <summary>
        /// Set to true by the constructor and persisted in XML.
        /// </summary>
        public bool TooltipsEnabled { get; set; }

        protected TaggedStringBuilder m_tsbTooltip = new TaggedStringBuilder();

        /// <summary>
        /// Liefert für den angegebenen Index den Tooltiptext.
        /// </summary>
        public virtual string GetTooltipText(object key) {
            string sResult = m_tsbTooltip.GetText(key); ;
            return sResult;
        }

        /// <summary>
        /// char.MinValue by default.
        /// </summary>
        public virtual char GetTooltipSeparator() {
            return char.MinValue;
        }

        /// <summary>
        /// True when the tooltip template is null, empty or whitespace.
        /// </summary>
        bool ITooltipProvidingAnalysis.AllTooltipsEmpty {
            get {
                return string.IsNullOrWhiteSpace(m_tsbTooltip?.TextTemplate);
            }
        }


        #endregion

        #region Ergebnisansicht

        /// <summary>
        /// Fixed outer name of the key column.
        /// </summary>
        public string OuterGroupByColumnName { get { return "Key"; } }

        /// <summary>
        /// Set by InvalidateResultTable and cleared after GetResultTable has initialised the table
        /// again.
        /// </summary>
        bool _invalidResultTable;

        /// <summary>
        /// Default result table named and captioned like the analysis.
        /// </summary>
        protected virtual DataSourceBase CreateResultTable() {
            MapBasedAnalysisTable res = new MapBasedAnalysisTable(this);
            res.Name = this.Name;
            res.Caption = this.Caption;
            return res;
        }

        /// <summary>
        /// Not ready without a table or when the data source reports that it cannot deliver data.
        /// </summary>
        bool IsGeoSelectedTableReady() {
            if (GeoSelectedTable == null)
                return false;
            var ds = GeoSelectedTable as DataSource;
            if (ds != null && !ds.CanGetData)
                return false;
            return true;
        }

        /// <summary>
        /// The explicit cast throws for tables of another type. Rebinds only when the table is
        /// invalid or has no data and the source is ready with at least one column; returns true
        /// only then, making the table read-only and hiding empty columns.
        /// </summary>
        protected virtual bool InitializeResultTable(IDataSource dataSource) {
            MapBasedAnalysisTable t = (MapBasedAnalysisTable)dataSource;
            if (t == null)
                return false;
            bool bInit = _invalidResultTable || !t.CanGetData;
            if (bInit && IsGeoSelectedTableReady() && GeoSelectedTable.Columns.Count > 0) {
                if (t.Analyse != this)
                    t.Analyse = this;
                t.SetDataSource(GeoSelectedTable);
                // Unterbinde schreibzugriff ins das Teilergebniss
                if (!t.ReadOnly)
                    t.ReadOnly = true;
                t.MakeEmptyColumnsInivisible();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Prüft ob derzeit das Ergebnistabelle aufgebaut wird. Wenn man sich in einem synchronen Ausgabeverzeichnis
        /// die Details ansieht, dann kann der Tabelleninhalt auch durch Abfragen von Werten, die Erzeugung triggern.
        /// Das soll vermieden werden.
        /// </summary>
        protected bool m_bBuildingResultTable = false;
        protected bool BuildingResultTable { get { return m_bBuildingResultTable; } }

        /// <summary>
        /// The field is cleared before disposing, so nothing reached through Dispose sees the
        /// disposed table.
        /// </summary>
        public override void ResetResultTable() {
            var old = m_resultTable;
            m_resultTable = null;
            if (old != null)
                old.Dispose();
        }

        /// <summary>
        /// Only result tables of the built-in type are marked invalid; the next GetResultTable then
        /// rebuilds them.
        /// </summary>
        public override void InvalidateResultTable() {
            if (m_resultTable is MapBasedAnalysisTable) {
                _invalidResultTable = true;
                m_resultTable.Reset();
            }
        }

        /// <summary>
        /// Creates the table if needed; after a successful initialisation it ensures the row index,
        /// row state, key and area name columns, lets subclasses add columns, then adds result and
        /// moved-object columns and removes columns not in the used list. Without initialisation
        /// the existing table is returned unchanged, with only its name synced.
        /// </summary>
        public override IDataSource GetResultTable() {
            if (m_bBuildingResultTable)
                return null;
            m_bBuildingResultTable = true;
            BeginIgnoreKlassifizierungUpToDate();
            try {
                if (m_resultTable == null) {
                    m_resultTable = CreateResultTable();
                }
                if (InitializeResultTable(m_resultTable)) {
                    _invalidResultTable = false;
                    MapBasedAnalysisTable mbat = (MapBasedAnalysisTable)m_resultTable;

                    List<Column> usedColumns = new List<Column>();
                    RowIndexColumn idCol = null;
                    if (mbat.Columns.Contains("__RowIndex")) {
                        idCol = (RowIndexColumn)mbat.Columns["__RowIndex"];
                    } else {
                        idCol = new RowIndexColumn();
                        mbat.Columns.Add(idCol);
                    }
                    usedColumns.Add(idCol);
                    if (m_resultTable.Columns.Contains(RowStateColumn.RowStateColumnName)) {
                        usedColumns.Add(m_resultTable.Columns[RowStateColumn.RowStateColumnName]);
                    }

                    // Column 0 of GeoSelectedTable is the group-by (area) column, which the key
                    // column exposes.
                    Column areaCol = GeoSelectedTable.Columns[0];
                    Column keyCol = null;
                    // An existing key column is rebound to the current area column; a new one
                    // copies type, converter and editor, is read-only and gets a unique name.
                    if (mbat.Columns.Contains(mbat.KeyColumnName)) {
                        keyCol = mbat.Columns[mbat.KeyColumnName];
                        keyCol.InnerColumnName = areaCol.Name;
                    } else {
                        keyCol = new Column(areaCol);
                        keyCol.HasSettings = true;
                        keyCol.HasIdentity = true;
                        keyCol.ReadOnly = true;
                        UniqueColumnNaming.SelectUniqueName(keyCol, mbat.KeyColumnName, mbat.Columns);
                        keyCol.Caption = ResultTables_Resources.Key;
                        keyCol.DataType = areaCol.DataType;
                        keyCol.TypeConverter = areaCol.TypeConverter;
                        keyCol.TypeEditor = areaCol.TypeEditor;
                        mbat.Columns.Add(keyCol);
                    }
                    usedColumns.Add(keyCol);

                    // Spalte mit dem Gebietsnamen
                    Column nameCol = null;
                    if (mbat.Columns.Contains(mbat.NameColumnName)) {
                        nameCol = mbat.Columns[mbat.NameColumnName];
                    } else {
                        nameCol = new AreaNameColumn();
                        nameCol.HasSettings = true;
                        nameCol.HasIdentity = true;
                        nameCol.Caption = ResultTables_Resources.Gebietsname;
                        UniqueColumnNaming.SelectUniqueName(nameCol, mbat.NameColumnName, mbat.Columns);
                        mbat.Columns.Add(nameCol);
                    }
                    usedColumns.Add(nameCol);
                    // Columns a subclass adds to usedColumns are part of the list passed on to the
                    // columns helper.
                    AddCustomResultColumns(m_resultTable, usedColumns);
                    MapBasedResultTableColumnsHelper ch = new MapBasedResultTableColumnsHelper();
                    ch.Analyse = this;
                    ch.UsedColumns = usedColumns;
                    ch.InsertPosition = 0;
                    ch.AddResultColumns(m_resultTable);
                    ch.AddMovedObjectsColumns(m_resultTable);
                    ch.RemoveUnusedColumns(m_resultTable);
                    mbat.MakeEmptyColumnsInivisible();
                    m_resultTable = mbat;
                }
            } finally {
                EndIgnoreKlassifizierungUpToDate();
                m_bBuildingResultTable = false;
            }
            m_resultTable.Name = this.Name;
            return m_resultTable;
        }



        /// <summary>
        /// Ergebnistabelle in einer abgeleiteten Klasse anpassen
        /// </summary>
        /// <param name="resultTable">Die Ergebnistabelle</param>
        /// <param name="usedColumns">Verwendete Spalten</param>
        protected virtual void AddCustomResultColumns(DataSourceBase resultTable, List<Column> usedColumns) {
        }

        /// <summary>
        /// Bestimmt aus einer ObjectID den Zeilenindex der MBA-Ergebnistabelle
        /// </summary>
        /// <param name="objectId">Die Objekt-ID</param>
        /// <returns>Wert zwischen 0 und resulttable.Count-1 bzw. -1 falls das Layer nicht gefunden wird</returns>
        protected int ObjectIDToResultTableIndex(int objectId) {
            if (m_resultTable == null)
                return -1;
            object id = ObjectID(objectId);
            if (id == null)
                return -1;
            int row = -1;
            // Schnelle Suche: FGK im Aggregation Cache
            AggregatedTable aggTable = GeoSelectedTable as AggregatedTable;
            if (aggTable != null) {
                row = aggTable.Find(id);
                return row;
            }
            // Wenn die Aggregation eine GeoSelectedTable fehlschlägt
            TraceHelper.Assert(false, "Kommt das hier vor?");
            MapBasedAnalysisTable mbat = m_resultTable as MapBasedAnalysisTable;
            if (mbat?.KeyColumnName == null)
                return -1;
            Column c = mbat.Columns[mbat.KeyColumnName];
            row = m_resultTable.Find(c, id);
            return row;
        }

        int IResultTableIndexMapping.ObjectIDToResultTableIndex(int objectId) {
            return ObjectIDToResultTableIndex(objectId);
        }

        #region ILayerSearchHints Member

        /// <summary>
        /// Only the default label column is included in layer searches.
        /// </summary>
        bool ILayerSearchHints.IncludeInSearch(PropertyDescriptor pd) {
            if (pd.Name == LabelColumn.DefaultName)
                return true;
            return false;
        }

        #endregion
        #endregion
        void SetLabellingFont(Font font) {
            LabellingStyle.Font = font;
        }

        void SetLabellingBrush(Brush brush) {
            LabellingStyle.Brush = brush;
        }

        /// <summary>
        /// A null brush is ignored; the cast relies on the LabellingStyle setter accepting only
        /// BasicTextualStyle2.
        /// </summary>
        void SetLabellingEditBoxFill(Brush brush) {
            if(brush != null)
                ((BasicTextualStyle2)this.LabellingStyle).EditBoxFill = brush;
        }

        #region LegacyFormatSettings
        /// <summary>
        /// Reader for the name-keyed format settings of older archives; values declared as
        /// TypeConverter get serialization mode 0, other types use the base mode.
        /// </summary>
        private class _OldStyleFormatSettingDictionary : NotifyingDictionary<string, TypeConverter> {
            protected override int GetSerializationMode(Type t) {
                if (t == typeof(TypeConverter))
                    return 0;
                return base.GetSerializationMode(t);
            }
        }
        #endregion
    }
}
