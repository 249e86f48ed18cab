/*
 * Base class for map analyses that turn each row of a bound data source into a map object. The
 * source is wrapped in a geocodable table. The geocoder gives each row a position, and the single
 * primary key column, or else the table's __RowIndex column, gives each row its object ID. Change
 * events from that table pass a column relevance filter and then invalidate the layer, the
 * key-to-index mapper, cached tag infos and the result table before Changed is raised. Labels and
 * tooltips are tag templates that expand back through this object by object ID. Map must be set
 * before UpdateOutputLayer creates the layer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Linq;
using BriveVik.Data.Common;
using BriveVik.Classify;
using BriveVik.Common.Logging;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.ComponentModel.ReadyStatePattern;
using BriveVik.Common.Comparison;
using BriveVik.Common.Utilities;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Xml;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Analysis.Data.Common;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Bindings;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Common.Data;
using BriveVik.Maps.Analysis.Data;
using BriveVik.Maps.Analysis.Data.ResultTables;
using BriveVik.Maps.Analysis.Data.ResultTables.Columns;
using BriveVik.Maps.Analysis.Data.ResultTables.Internal;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Drawing;
using BriveVik.Maps.Services.Geocoding;
using BriveVik.Data.Matching.Tags;
using BriveVik.Maps.Analysis.Recordbased.Makros;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Projection;
using BriveVik.Common.Collections;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using FontHelper = System.FontHelper;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.Recordbased
{
    /// <summary>
    /// Abstract record-based analysis: subclasses supply the layer type and the drawing of a single
    /// object, and this class supplies data binding, object IDs, positions, labels, tooltips, error
    /// checks, XML persistence and the lazily built result table.
    /// </summary>
    public abstract class RecordbasedAnalysis
        : Analysis, ILayerBoundPointAnalysis, IIndexedOutputObjectsAnalysis, IAnalysis, ILabelledAnalysis, ITooltipProvidingAnalysis, IGeoProjectionSupport, ITagExpanderExt, ITagExpander, ILayerSearchHints, IEfficientGetObjectsInRectSupport, IPhysicalKey, IResultTableIndexMapping
    {
        // Datentabelle

        object m_baseTableProvider;

        /// <summary>
        /// Data source produced from m_baseTableProvider through ToDataSource, exposed as Table; it
        /// is null whenever the provider is null.
        /// </summary>
        IDataSource m_dataTable = null;

        /// <summary>
        /// Re-entrancy counter for ForcePendingUpdateDynamicKlassifizierung; it is above zero only
        /// while a forced update runs.
        /// </summary>
        int _inForcePendingUpdateDynamicKlassifizierung = 0;

        /// <summary>
        /// Layer that draws the objects; it is assigned through AnalyseLayer or created in
        /// UpdateOutputLayer from LayerType.
        /// </summary>
        protected WindowlessComponent m_Symbollayer = null;

        /// <summary>
        /// Current geocoder; the setter also keeps it in Items, and ReadXml restores it from
        /// Items[0].
        /// </summary>
        protected IGeocoderComponent m_geocoder = null;

        // Column names

        protected string m_idColumn = null;

        // IndexMapper, mapped ObjectIDs von den ObjectIndizes

        BriveVik.Data.Common.Indexing.IndexToKeyMapper m_indexToKeyMapper = null;

        bool m_bPendingChangeMap = false;

        GeographicArea m_pendingChangeMapObj = null;

        /// <summary>
        /// Current map; the Map setter subscribes to its Changed event so that projection changes
        /// reach OnMapProjectionChanged.
        /// </summary>
        GeographicArea m_map = null;

        /// <summary>
        /// Working table for every row and column lookup in this class. The instance from this
        /// initializer is replaced in the constructor before any handler is attached to it.
        /// </summary>
        MapBoundGeocodableTable m_geoSelectedTable = new MapBoundGeocodableTable();
        /// <summary>
        /// Index of the single primary key column in the geocodable table, or -1 when there is no
        /// key or the key has several columns; DetectPrimaryKeyColumn sets it.
        /// </summary>
        int m_nPrimaryKeyColumn = -1;
        /// <summary>
        /// Cached position of the __RowIndex column; -1 means not yet found, so
        /// GetGeoSelTabRowIndexColumn looks it up again. InitGeocodableTable resets it because the
        /// columns are regenerated.
        /// </summary>
        int m_nGeoSelTabRowIndexColumn = -1;

        /// <summary>
        /// Matching option; the setter copies every new value into the geocodable table's
        /// DataInspectionOptions.
        /// </summary>
        DataInspectionOps m_diOps = DataInspectionOps.Matched;

        // Erlaubte Positionen der Beschriftung relativ zu Markierungen
        AnchorStyles m_labellingAnchor = AnchorStyles.Right;

        // Makrosystem etc.
        protected TaggedStringBuilder m_tsbBeschriftung = new TaggedStringBuilder();
        /// <summary>
        /// Per-tag cache of column descriptors and converters, created lazily in GetTagInfo and
        /// invalidated in OnFinalTableChanged when the table changes.
        /// </summary>
        TagInfoStore m_tis;

        IMutualTextualStyle m_labellingStyle = null;
        /// <summary>
        /// Label template for m_tsbBeschriftung; it starts as s_defaultFormat for every instance.
        /// </summary>
        string m_textFormat = s_defaultFormat;
        /// <summary>
        /// Passed to both tagged string builders as their DefaultText by UpdateTaggedStringBuilder.
        /// </summary>
        string m_defaultText = RecordbasedAnalysis_Resources.AbkKeineAngabe;
        /// <summary>
        /// Tooltip template for m_tsbTooltip; null until set or read from XML.
        /// </summary>
        string m_tooltipTextFormat = null;
        protected TaggedStringBuilder m_tsbTooltip = new TaggedStringBuilder();

        /// <summary>
        /// Guard that is true while GetResultTable builds. It makes nested GetResultTable calls
        /// return null and makes InformLayerObjectMoved ignore moves.
        /// </summary>
        bool m_bBuildingResultTable = false;

        // Haltevariable für die dynamische Ergebnistabell
        DataSourceBase m_resultTable = null;

        /// <summary>
        /// True until InitializeResultTable rebinds the result table. InvalidateResultTable sets it
        /// again, which forces a rebind on the next GetResultTable.
        /// </summary>
        bool _invalidResultTable = true;

        static string s_defaultFormat = string.Empty;

        /// <summary>
        /// Name of the hidden result table column holding the geocodable table's row index. It keys
        /// the result table when there is no single primary key, and OuterGroupByColumnName falls
        /// back to it.
        /// </summary>
        public static string BaseRowIndexColumnName = "_RBA_RT_BaseRowIndex";

        // Methods

        public abstract RectangleF DrawObject(PointAnalysisPaintArgs papa);

        /// <summary>
        /// Type every analysis layer must match: the AnalyseLayer setter rejects other types, and
        /// UpdateOutputLayer creates a layer of this type.
        /// </summary>
        protected abstract Type LayerType
        {
            get;
        }

        /// <summary>
        /// Wires data column, own and working-table events, builds the default labelling style,
        /// then points both tag builders at this object. The builders must be set up before any
        /// label or tooltip is asked for.
        /// </summary>
        public RecordbasedAnalysis()
            : base()
        {
            LastRealizedMeasurementFactor = 1.0; // results in automatic scaling for layers that support it; e.g. polygon layer
            // Any added, removed or replaced data column name goes through
            // OnDataColumnNamesChanged, which by default invalidates the result table.
            DataColumnNames.ItemChanged += new ItemEventHandler(DataColumnNames_ItemChanged);
            DataColumnNames.ItemAdded += new ItemEventHandler(DataColumnNames_ItemChanged);
            DataColumnNames.ItemRemoved += new ItemEventHandler(DataColumnNames_ItemChanged);

            this.Changed += RecordbasedAnalysis_Changed;

            // The table is replaced here so that the ListChanged subscription below belongs to the
            // instance the class keeps using.
            m_geoSelectedTable = new MapBoundGeocodableTable();
            m_geoSelectedTable.ListChanged += m_geoSelectedTable_Changed;

            // Sets the labelling style field directly and attaches its PropertyChanged handler, so
            // that no change events are raised during construction.
            InitLabelling();

            UpdateTaggedStringBuilder();

            TooltipsEnabled = true;

            // readystate
            ReadyStateWatcher.AddProperty(this, "Map");
            // The ready state depends on Map and Geocoder; both setters call
            // InformInnerPropertyChanged so that the watcher re-evaluates.
            ReadyStateWatcher.AddProperty(this, "Geocoder");

        }

        /// <summary>
        /// Decides whether a change to one column can affect this analysis. The column counts if it
        /// is a data column, a geocoder source field or used by the label template. A non-null
        /// geocoder that does not list its source fields makes every column relevant.
        /// </summary>
        private bool IsRelevantColumn(string columnName)
        {
            if (DataColumnNames.Contains(columnName))
            {
                return true;
            }

            if (this.Geocoder is IGeocoderSourceInfos geoCoderSourceInfo)
            {
                var usedCols = geoCoderSourceInfo.GetSourceFieldNames();
                bool found = usedCols.Contains(columnName);
                if (found)
                {
                    return true;
                }
            }
            else
            {
                TraceHelper.Assert(this.Geocoder == null, "Gibt es Geokoder, die nicht IGeocoderSourceInfos implementieren? Das ist blöd!");
                if (this.Geocoder != null)
                {
                    return true;
                }
            }

            if (m_tsbBeschriftung != null)
            {
                if (m_tsbBeschriftung.UsesColumn(columnName))
                    return true;
            }
            return false;

        }

        /// <summary>
        /// Handler for the working table. Changes that name a column are dropped when
        /// IsRelevantColumn rejects that column. Resets, additions and removals carry no descriptor
        /// and always reach OnFinalTableChanged.
        /// </summary>
        void m_geoSelectedTable_Changed(object sender, ListChangedEventArgs args)
        {
            if (args.PropertyDescriptor != null)
            {

                if (!IsRelevantColumn(args.PropertyDescriptor.Name))
                {
                    return;
                }
            }

            OnFinalTableChanged();
        }

        private void RecordbasedAnalysis_Changed(object sender, LTComponentChangedEventArgs args)
        {

        }

        /// <summary>
        /// Hook for subclasses that cache data column dependent state; the base implementation
        /// invalidates the result table.
        /// </summary>
        protected virtual void OnDataColumnNamesChanged()
        {
            InvalidateResultTable();
        }

        void DataColumnNames_ItemChanged(object sender, int nItem)
        {
            OnDataColumnNamesChanged();
        }

        /// <summary>
        /// Caches the key column position used by ObjectID and IDColumn. Only a single-column key
        /// counts: a key of {"Id"} where Id is column 3 gives 3, and {"A","B"} or an empty key
        /// gives -1, so object IDs fall back to __RowIndex.
        /// </summary>
        protected void DetectPrimaryKeyColumn()
        {
            if (DataSource == null)
            {
                m_nPrimaryKeyColumn = -1;
                return;
            }

            string[] cl = GeoReferencableSelectedTable.PrimaryKey;

            if (cl.Length != 1)
            {
                m_nPrimaryKeyColumn = -1;
                return;
            }

            m_nPrimaryKeyColumn = GeoReferencableSelectedTable.Columns.IndexOf(GeoReferencableSelectedTable.Columns[cl[0]]);
        }

        /// <summary>
        /// Rebinds the working table to the current source and regenerates all its columns between
        /// BeforeModifyColumnDefs and AfterModifyColumnDefs. The finally block closes the bracket
        /// even when column generation throws.
        /// </summary>
        protected virtual void InitGeocodableTable()
        {
            var selected = m_geoSelectedTable;
            m_nGeoSelTabRowIndexColumn = -1;
            selected.SetDataSource(DataSource);
            selected.BeforeModifyColumnDefs();
            try
            {
                selected.Columns.Clear();
                selected.AutoGenerateColumns();
            }
            finally
            {
                selected.AfterModifyColumnDefs();
            }
        }

        /// <summary>
        /// Replacing the source rebinds the working table, redetects the key, re-arms the table
        /// handlers and replays a Reset through the change path. ErrorStateChanged is raised only
        /// if the error state differs from the state before the change.
        /// </summary>
        public override object DataSource
        {
            get
            {
                return m_baseTableProvider;
            }
            set
            {
                // Detaching first keeps the subscription below from adding the same handlers a
                // second time, since the working table object stays the same.
                if (GeoReferencableSelectedTable != null)
                {
                    GeoReferencableSelectedTable.ListChanged -= m_Table_Changed;
                    GeoReferencableSelectedTable.ExtendedListChanged -= Table_ExtendedListChanged;
                }

                // Error state is captured before the rebind so it can be compared with the state
                // afterwards.
                bool hadErrors = ((IErrorState)this).HasErrors();

                m_baseTableProvider = value;

                if (m_baseTableProvider != null)
                {
                    m_dataTable = m_baseTableProvider.ToDataSource();
                }
                else
                {
                    m_dataTable = null;
                }

                InitGeocodableTable();

                // The primary key must be detected after rebinding, because it is read from the
                // new geocodable table, and before the change below is raised, because listeners
                // read object IDs through it.
                DetectPrimaryKeyColumn();

                // The ready state depends on the bound table, so the watcher is told to
                // re-evaluate after rebinding.
                ReadyStateWatcher.InformInnerPropertyChanged();

                if (GeoReferencableSelectedTable != null)
                {
                    GeoReferencableSelectedTable.ListChanged += m_Table_Changed;
                    GeoReferencableSelectedTable.ExtendedListChanged += Table_ExtendedListChanged;

                    // A synthetic Reset has no property descriptor, so it passes the relevance
                    // filter, invalidates the layer and raises DataChanged for the new data.
                    m_Table_Changed(this, new ListChangedEventArgs(ListChangedType.Reset, -1));
                }

                // A result table that exists but has no inner list, such as one read from XML, is
                // rebuilt here.
                if (m_resultTable is DataSource dresultTable &&
                    dresultTable.InnerList == null)
                {
                    GetResultTable(); // needed for the search index
                }

                // Compared with the value captured before the rebind so that only a real change is
                // reported.
                bool hasErrors = ((IErrorState)this).HasErrors();
                if (hasErrors != hadErrors)
                {
                    RaiseErrorStateChanged();
                }
            }
        }

        /// <summary>
        /// The converted data source, not the geocodable working table; row lookups in this class
        /// use GeoReferencableSelectedTable instead.
        /// </summary>
        public IDataSource Table
        {
            get
            {
                return m_dataTable;
            }
        }

        /// <summary>
        /// Hook called after each relevant table change with the current layer.
        /// </summary>
        protected virtual void OnUpdateLayerAfterTableChanged(WindowlessComponent layer)
        {

        }

        /// <summary>
        /// Second handler on the same working table event, running next to
        /// m_geoSelectedTable_Changed. It only invalidates the layer and raises DataChanged, and it
        /// applies the same column relevance filter.
        /// </summary>
        void m_Table_Changed(object sender, ListChangedEventArgs e)
        {
            if (e.PropertyDescriptor != null)
            {
                if (!IsRelevantColumn(e.PropertyDescriptor.Name))
                {
                    return;
                }
            }

            if (m_Symbollayer != null)
            {
                m_Symbollayer.Invalidate();
            }

            // The subclass hook runs after the change notification and only when a layer exists.
            RaiseChanged(AnalysisChangeType.DataChanged | AnalysisChangeType.FormattingChanged, ChangeCategory.ExtendExpiration);
            if (m_Symbollayer != null)
            {
                OnUpdateLayerAfterTableChanged(m_Symbollayer);
            }
        }

        protected virtual void HandleBeginBatchUpdate()
        {

        }

        protected virtual void HandleEndBatchUpdate()
        {

        }

        /// <summary>
        /// Only the begin and end batch notifications are forwarded to the virtual hooks; all other
        /// extended change types are ignored.
        /// </summary>
        void Table_ExtendedListChanged(object sender, ExtendedListChangedEventArgs e)
        {
            if (e.ExtendedListChangedType == ExtendedListChangedType.BeginBatchUpdate)
            {
                HandleBeginBatchUpdate();
            }

            if (e.ExtendedListChangedType == ExtendedListChangedType.EndBatchUpdated)
            {
                HandleEndBatchUpdate();
            }
        }

        /// <summary>
        /// Must be called when the key definition of the source changes: the key column index is
        /// cached, and the result table key columns depend on it.
        /// </summary>
        public void InformPrimaryKeyChanged()
        {
            DetectPrimaryKeyColumn();
            InvalidateResultTable();
        }

        protected virtual void UpdateDynamicKlassifizierungen()
        {

        }

        /// <summary>
        /// Runs the classification update between BeginIgnore and EndIgnore calls. An exception is
        /// reported rather than rethrown, so callers continue and the bracket is always closed.
        /// </summary>
        void UpdateDynamicKlassifizierungenWithProgress()
        {
            BeginIgnoreKlassifizierungUpToDate();
            try
            {
                UpdateDynamicKlassifizierungen();
            }
            catch (Exception e)
            {
                TraceHelper.TraceAndReportError(e);
            }
            finally
            {
                EndIgnoreKlassifizierungUpToDate();
            }
        }

        /// <summary>
        /// Runs a pending classification update once. The flag is cleared before the update, so a
        /// failing update is not retried until the next table change marks it pending again. The
        /// counter turns away nested calls made during the update.
        /// </summary>
        public override void ForcePendingUpdateDynamicKlassifizierung()
        {
            TraceHelper.Assert(_inForcePendingUpdateDynamicKlassifizierung == 0);
            if (_inForcePendingUpdateDynamicKlassifizierung > 0)
            {
                return;
            }
            if (IsUpdateDynamicKlassifizierungPending)
            {
                IsUpdateDynamicKlassifizierungPending = false;
                _inForcePendingUpdateDynamicKlassifizierung++;

                try
                {
                    UpdateDynamicKlassifizierungenWithProgress();
                }
                finally
                {
                    _inForcePendingUpdateDynamicKlassifizierung--;
                }
            }
        }

        /// <summary>
        /// Central reaction to a relevant working table change. The ID mapper, layer, tag infos and
        /// result table are invalidated before Changed is raised, so listeners read fresh data.
        /// Classification is only marked pending; ForcePendingUpdateDynamicKlassifizierung performs
        /// it, for example from GetEditor.
        /// </summary>
        protected virtual void OnFinalTableChanged()
        {
            InvalidateKeyToIndexMapper();

            if (m_Symbollayer != null)
            {
                m_Symbollayer.Invalidate();
            }
            if (m_tis != null)
            {
                m_tis.Invalidate();
            }

            InvalidateResultTable();
            IsUpdateDynamicKlassifizierungPending = true;
            RaiseChanged(AnalysisChangeType.DataChanged | AnalysisChangeType.FormattingChanged, ChangeCategory.ExtendExpiration | ChangeCategory.LayoutDataHolder | ChangeCategory.PointObjectInteractionExpiration);
        }

        /// <summary>
        /// Regenerates a classification from one data column. finalColumnIndex is 1-based: 1 reads
        /// DataColumnNames[0], and 0 or Count + 1 is rejected. Any missing piece, from a deleted
        /// analysis to an absent column, returns without changes.
        /// </summary>
        protected void UpdateDynamicKlassifizierung(Klassifizierung k, int finalColumnIndex)
        {
            if (Deleted || EditingMode)
                return;
            if (!EnableDynamicKlassifizierung)
                return;
            if (k == null)
            {
                return;
            }

            if (finalColumnIndex > DataColumnNames.Count || finalColumnIndex < 1)
            {
                return;
            }
            if (DataSource == null)
            {
                return;
            }

            string df = this.DataColumnNames[finalColumnIndex - 1];

            if (df == null)
                return;

            if (GeoReferencableSelectedTable == null)
            {
                return;
            }

            if (!GeoReferencableSelectedTable.Columns.Contains(df))
            {
                return;
            }

            Column columnx = GeoReferencableSelectedTable.Columns[df];
            if (columnx == null)
                return;

            KlassifizierungHelper.GenWithLastModeMinimalMinimalChange(k, columnx);
        }

        public override DataInspectionOps DataInspectionOps
        {
            get
            {
                return m_diOps;
            }
            // Unchanged values return early; new values are also pushed into the geocodable table.
            set
            {
                if (m_diOps == value)
                {
                    return;
                }
                m_diOps = value;
                m_geoSelectedTable.DataInspectionOptions = value;
            }
        }

        public IDataSource GeoReferencableSelectedTable
        {
            get
            {
                return m_geoSelectedTable;
            }
        }

        /// <summary>
        /// Hook for choosing a column's converter; the default returns the column's own
        /// TypeConverter, or null for a null column.
        /// </summary>
        protected virtual TypeConverter GetConverterForColumn(Column col)
        {
            if (col == null)
                return null;
            return col.TypeConverter;
        }

        /// <summary>
        /// Without a data source this returns null. With one, an index outside the working table's
        /// columns throws IndexOutOfRangeException.
        /// </summary>
        public TypeConverter  GetTypeConverter(int col)
        {
            if (DataSource == null)
            {
                return null;
            }

            if (col< 0 || col >= GeoReferencableSelectedTable.Columns.Count)
            {
                throw new System.IndexOutOfRangeException();
            }

            Column column = GeoReferencableSelectedTable.Columns[col];

            return GetConverterForColumn(column);
        }

        /// <summary>
        /// Name-based lookup with no range check; the converter comes from whatever the Columns
        /// indexer returns for the name.
        /// </summary>
        public TypeConverter GetTypeConverter(string columnName)
        {
            if (DataSource == null)
            {
                return null;
            }
            Column column = GeoReferencableSelectedTable.Columns[columnName];
                
            return GetConverterForColumn(column);
        }

        /// <summary>
        /// Formats a cell with its column converter. Without a converter it uses ToString, and a
        /// converter that throws yields an empty string.
        /// </summary>
        public override string FormatValue(int col, object obj)
        {
            TypeConverter c = GetTypeConverter(col);
            if (c == null)
            {
                return obj.ToString();
            }
            try
            {
                return c.ConvertToString(obj);
            }
            catch
            {
            }
            return string.Empty;
        }

        [LtNestedObject(new Type[] { typeof(ShowNestedPropertyAlwaysAttribute) })]
        public override WindowlessComponent AnalyseLayer
        {
            get
            {
                return m_Symbollayer;
            }
            set
            {
                if (value == AnalyseLayer)
                {
                    return;
                }

                if (value != null)
                {
                    if (!TypeHelpers.MatchType(value.GetType(), LayerType))
                        throw new ArgumentException("AnalyseLayer muss ein " + LayerType?.ToString() + " sein.");
                }

                m_Symbollayer = value;
                if (m_Symbollayer != null)
                {
                    m_Symbollayer.Visible = this.Visible;
                    m_Symbollayer.Deleted = this.Deleted;

                    m_Symbollayer.Invalidate();
                }

                RaiseChanged(AnalysisChangeType.GeographicTargetChanged, ChangeCategory.ExtendExpiration | ChangeCategory.LegendEntries);


                RaiseChanged(ChangeCategory.EditingState);
            }
        }

        protected virtual void OnGeocoderChanged()
        {
        }

        /// <summary>
        /// A null value is ignored, so the geocoder cannot be cleared here. The old geocoder leaves
        /// Items and the new one joins it, and it is handed to the working table before
        /// OnGeocoderChanged and the ready state and change notifications.
        /// </summary>
        public IGeocoderComponent Geocoder
        {
            get
            {
                return m_geocoder;
            }
            set
            {
                if (m_geocoder == value || value == null)
                    return;

                if (m_geocoder != null)
                    Items.Remove(m_geocoder);

                m_geocoder = value;

                m_geoSelectedTable.Geocoder = value; // ist nicht immer automatisch gebunden...

                if (m_geocoder != null && !Items.Contains(m_geocoder))
                    Items.Add(m_geocoder);

                OnGeocoderChanged();

                ReadyStateWatcher.InformInnerPropertyChanged();

                RaiseChanged(AnalysisChangeType.GeographicTargetChanged, ChangeCategory.ExtendExpiration);


            }
        }

        /// <summary>
        /// Name of the single key column, or null. The range check guards the cached index against
        /// a column list that has since shrunk.
        /// </summary>
        public string IDColumn
        {
            get
            {
                if (GeoReferencableSelectedTable == null)
                    return null;

                if (m_nPrimaryKeyColumn < 0 ||
                    m_nPrimaryKeyColumn >= GeoReferencableSelectedTable.Columns.Count)
                {
                    return null;
                }

                try
                {
                    Column c = GeoReferencableSelectedTable.Columns[m_nPrimaryKeyColumn];
                    return c.Name;
                }
                catch
                {
                }

                return null;
            }
        }

        /// <summary>
        /// Number of rows in the working table, or 0 without a data source.
        /// </summary>
        public int ObjectCount
        {
            get
            {
                if (DataSource != null)
                    return GeoReferencableSelectedTable.Count;
                return 0;
            }
        }

        /// <summary>
        /// Object IDs count as persistent only when a single primary key column exists; IDs from
        /// the __RowIndex fallback do not.
        /// </summary>
        public bool HasPersistentObjectIDs
        {
            get
            {
                // Das wird die Selectedtable entscheiden.
                // Wir können über Trefferlisten / TrefferFilter Eindeutigkeit garantieren

                if (DataSource == null || m_nPrimaryKeyColumn < 0)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Only a found index is cached, so while the column is missing every call repeats the
        /// lookup and returns -1.
        /// </summary>
        int GetGeoSelTabRowIndexColumn()
        {
            if (m_nGeoSelTabRowIndexColumn >= 0)
            {
                return m_nGeoSelTabRowIndexColumn;
            }
            if (GeoReferencableSelectedTable == null)
            {
                return -1;
            }
            m_nGeoSelTabRowIndexColumn = GeoReferencableSelectedTable.Columns.IndexOf("__RowIndex");
            return m_nGeoSelTabRowIndexColumn;
        }
        /// <summary>
        /// Column that supplies object IDs: the single primary key column if any, else __RowIndex,
        /// else -1.
        /// </summary>
        int ObjectIDColumn
        {
            get
            {
                int id = m_nPrimaryKeyColumn;

                if (id < 0)
                {
                    id = GetGeoSelTabRowIndexColumn();
                }
                return id;
            }
        }

        /// <summary>
        /// Maps a row position to its object ID. Without a source or an ID column the position
        /// itself is the ID. With a composite key and __RowIndex at column 0, row 5 returns column
        /// 0's value at row 5.
        /// </summary>
        public object ObjectID(int n)
        {
            if (DataSource == null)
                return n;

            int id = ObjectIDColumn;

            if (id < 0)
                return n;

            object res = GeoReferencableSelectedTable.Columns[id][n];

            return res;
        }

        /// <summary>
        /// Fills the mapper with every row's ID in row order. Each ID is normalized with the same
        /// function ObjectIndex applies to lookups, so both sides compare in the same form.
        /// </summary>
        void BuildKeyToIndexMapper()
        {
            m_indexToKeyMapper = new BriveVik.Data.Common.Indexing.IndexToKeyMapper(LTGeneralKeyComparer.Instance);

            for (int z = 0; z < ObjectCount; ++z)
            {
                object k = LTGeneralKeyComparer.GetNormalizedString(ObjectID(z));

                m_indexToKeyMapper.AddKey(k);
            }
        }

        /// <summary>
        /// Dropped on every relevant table change; the next KeyToIndexMapper access rebuilds it.
        /// </summary>
        protected void InvalidateKeyToIndexMapper()
        {
            m_indexToKeyMapper = null;
        }

        /// <summary>
        /// Built on first access after an invalidation, which walks every row once.
        /// </summary>
        public BriveVik.Data.Common.Indexing.IndexToKeyMapper KeyToIndexMapper
        {
            get
            {
                if (m_indexToKeyMapper == null)
                    BuildKeyToIndexMapper();
                return m_indexToKeyMapper;
            }
        }

        /// <summary>
        /// Reverse of ObjectID: the ID is normalized like the stored keys and then looked up in the
        /// mapper.
        /// </summary>
        public int ObjectIndex(object id)
        {
            object k = LTGeneralKeyComparer.GetNormalizedString(id);
            return KeyToIndexMapper[k];
        }

        /// <summary>
        /// Returns ErrorCoordinate while the geocoder or the working table is not ready, or when
        /// GetPosition throws. With no geocoder the call inside the try fails, and the error
        /// coordinate is returned as well.
        /// </summary>
        public IGeoCoordinate ObjectPosition(int n)
        {
            IReadyState m_rs = m_geocoder;

            if (m_rs != null)
            {
                if (!m_rs.Ready)
                    return ErrorCoordinate.Instance;
            }


            if (!GeoReferencableSelectedTable.Ready)
            {
                return ErrorCoordinate.Instance;
            }


            try
            {

                var geoPos = m_geocoder.GetPosition(GeoReferencableSelectedTable, GeoReferencableSelectedTable[n]);

                return geoPos;
            }
            catch
            {
            }

            return ErrorCoordinate.Instance;
        }

        public bool ResetManualMovementsIfObjectPositionChanged
        {
            get
            {
                return true;
            }
        }

        // ---------------------------------------------------------------------------------------
        // Error Management
        // ---------------------------------------------------------------------------------------

        static bool IsColumnValid(Column c)
        {
            // A null column is invalid. A column with settings is accepted without evaluation.
            // Otherwise reading InnerColumn forces its computation, and any exception marks the
            // column invalid.
            if (c == null)
            {
                return false;
            }
            if (c.HasSettings)
            {
                return true;
            }
            try
            {
                return c.InnerColumn != null; // compute the column if not already created, do not check the expression
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A null geocoder yields one error. A geocoder that lists its source fields yields one
        /// error per field that is missing or fails to compute, so several bad fields give several
        /// entries.
        /// </summary>
        protected IEnumerable<BriveVik.Common.ComponentModel.ErrorStateItem> InternalGetGeocoderErrors(IGeocoderComponent geocoder)
        {
            if (geocoder == null)
            {
                yield return new ErrorStateItem(this, ErrorSeverity.Error, Caption, RecordbasedAnalysis_Resources.ErrDatengrundlage);
            }

            if (geocoder is IGeocoderSourceInfos)
            {
                if (GeoReferencableSelectedTable == null)
                {
                    yield break;
                }
                var sourceFieldNames = (geocoder as IGeocoderSourceInfos).GetSourceFieldNames();
                foreach (string colnameX in sourceFieldNames)
                {
                    Column column = GeoReferencableSelectedTable.Columns[colnameX];
                    if (!IsColumnValid(column))
                    {
                        yield return new ErrorStateItem(this, ErrorSeverity.Error, Caption, RecordbasedAnalysis_Resources.ErrDatengrundlage);
                    }
                }
            }
        }

        /// <summary>
        /// Base errors come first. The geocoder and data column checks run only when ready, and a
        /// null data column name is an error unless AllowNullDataColumnNames allows it for that
        /// position.
        /// </summary>
        protected override IEnumerable<ErrorStateItem> InternalGetErrors(bool ready)
        {
            foreach (var item in base.InternalGetErrors(ready))
            {
                yield return item;
            }

            if (ready)
            {
                foreach (var item in InternalGetGeocoderErrors(Geocoder))
                {
                    yield return item;
                }
            }

            if (ready && GeoReferencableSelectedTable != null)
            {
                // Each data column name must resolve to a valid working table column; a null name
                // is skipped after its own check.
                for (int z = 0; z < DataColumnNames.Count; ++z)
                {
                    string s = DataColumnNames[z];

                    if (s == null)
                    {
                        if (!AllowNullDataColumnNames(z))
                        {
                            yield return new ErrorStateItem(this, ErrorSeverity.Error, Caption, RecordbasedAnalysis_Resources.ErrInvalidColumn);
                        }
                        continue;
                    }

                    Column column = GeoReferencableSelectedTable.Columns[s];
                    if (!IsColumnValid(column))
                    {
                        yield return new ErrorStateItem(this, ErrorSeverity.Error, Caption, RecordbasedAnalysis_Resources.ErrInvalidColumn);
                    }
                }
            }
        }

        public override void ReadXml(XmlReader reader)
        {
            // Attributes are read through the property setters, so each one raises its normal
            // change events and refreshes the tag builders.
            var xh = new LTXmlReaderHelper(reader);

            m_idColumn = xh.GetAttribute("IDColumn", "");

            DataInspectionOps =
                xh.GetEnumValue<DataInspectionOps>("DataInspectionOps", DataInspectionOps.Matched);

            LabellingAnchor = xh.GetEnumValue<AnchorStyles>("LabellingAnchor");

            TextFormat = xh.GetAttribute("TextFormat", TextFormat);
            DefaultText = xh.GetAttribute("DefaultText", DefaultText);

            TooltipTextFormat = xh.GetAttribute("TooltipTextFormat", TooltipTextFormat);
            // The current values serve as defaults, so missing attributes keep what the
            // constructor set.
            TooltipsEnabled = xh.GetAttribute("TooltipsEnabled", TooltipsEnabled);

            LastRealizedMeasurementFactor = xh.GetAttribute("LastRealizedMeasurementFactor", LastRealizedMeasurementFactor);

            // Font, brush and background callbacks are registered only when the current style is a
            // BasicTextualStyle2; a null background leaves the existing fill unchanged.
            if (LabellingStyle is BasicTextualStyle2)
            {
                xh.ReadDelayed("LabellingFont", af => LabellingStyle.Font = af);
                xh.ReadDelayed("LabellingBrush", af => LabellingStyle.Brush = af);
                xh.ReadDelayed("LabellingBackground", ab =>
                {
                    if (ab != null)
                    {
                        ((BasicTextualStyle2)LabellingStyle).EditBoxFill = ab;
                    }
                });
            }

            // Base elements are read before the labelling style element and before Geocoder is
            // taken from Items.
            xh.ReadElements(base.ReadXml);

            IMutualTextualStyle mts = null;
            // A stored style replaces the default only when it is an IMutualTextualStyle;
            // otherwise the default style stays.
            mts = xh.Read("LabellingStyle", null) as IMutualTextualStyle; // gibt eine ProxyInstanz für .net Framework standard klassen
            if (mts != null)
            {
                LabellingStyle = mts;
            }


            // The geocoder is restored from the first item; an item that is not a geocoder gives
            // null, which the Geocoder setter ignores.
            if (this.Items.Count > 0)
            {
                this.Geocoder = this.Items[0] as IGeocoderComponent;
            }

            if (LabellingStyle != null)
            {
                xh.CheckAutoFontReplacement(LabellingStyle.Font);
            }

            // The result table is read only when the static SerializeResultTables switch is on;
            // otherwise the field keeps its value.
            if (Analysis.SerializeResultTables)
            {
                m_resultTable = xh.Read("ResultTable", m_resultTable) as DataSourceBase;
            }

            // Final refresh so both tag builders reflect every value read above, then invalid
            // settings are reported.
            UpdateTaggedStringBuilder();
            ReportInvalidSettings(reader);
        }

        public override void WriteXml(XmlWriter writer)
        {
            // Writes the same attributes ReadXml reads; the base class is written before the
            // labelling style and the optional result table.
            var xh = new LTXmlWriterHelper(writer);

            xh.WriteAttributeString("IDColumn", m_idColumn);

            xh.WriteEnumValue("DataInspectionOps", DataInspectionOps);
            xh.WriteEnumValue("LabellingAnchor", LabellingAnchor);
            xh.WriteAttributeString("TextFormat", TextFormat);
            xh.WriteAttributeString("DefaultText", DefaultText);

            xh.WriteAttributeString("TooltipTextFormat", TooltipTextFormat);
            xh.WriteAttributeString("TooltipsEnabled", TooltipsEnabled);

            xh.WriteAttributeString("LastRealizedMeasurementFactor", LastRealizedMeasurementFactor);

            xh.WriteBaseClass(base.WriteXml);

            xh.Write("LabellingStyle", LabellingStyle);

            var disregardTypeErrors = new LTXmlWriterHelper.WriteOptions()
            {
                IgnoreTypeError = true
            };
            // The result table is written only when the static switch is on, and with
            // IgnoreTypeError set.
            if (Analysis.SerializeResultTables)
            {
                xh.Write("ResultTable", m_resultTable, disregardTypeErrors);
            }
        }

        /// <summary>
        /// Reads one cell by row position and column name through the column's property descriptor.
        /// A missing column or descriptor returns null, and any exception is traced and also
        /// returns null.
        /// </summary>
        public virtual object GetCell(int z, string s)
        {
            try
            {
                Column column = GeoReferencableSelectedTable.Columns[s];
                if (column == null || column.PropertyDescriptor == null)
                {
                    return null;
                }
                return column.PropertyDescriptor.GetValue(this.GeoReferencableSelectedTable[z]);
            }
            catch (Exception e)
            {
                TraceHelper.TraceError(e);
                return null;
            }
        }

        protected virtual void OnMapChanged(GeographicArea oldMap, GeographicArea newMap)
        {
        }

        /// <summary>
        /// When the map has a projection object, the existing layer is moved to the map's default
        /// viewport; without a layer or projection nothing changes.
        /// </summary>
        protected virtual void OnMapProjectionChanged(SpatialReference newParams)
        {
            if (m_Symbollayer != null)
            {
                if (Map?.ProjectionObject != null)
                {
                    m_Symbollayer.Location = m_map == null
                                             ? new ParallelogramF(Map.ProjectionObject.RetransformBounds(m_Symbollayer.Location.Bounds))
                                             : m_map.DefaultViewport;
                }
            }
        }
        /// <summary>
        /// Bezieht sich auf eine Kartendarstellungsumgebung (zu der auch der zwischengeschaltete Layer gehört)
        /// </summary>
        public GeographicArea Map
        {
            get
            {
                return m_map;
            }
            // Order: the old map's handler is detached, the projection update runs, the working
            // table gets the new map, the new map's handler is attached, and then the hook and
            // ready state are informed.
            set
            {
                if (m_map != null)
                {
                    m_map.Changed -= m_map_Changed;
                }

                GeographicArea oldMap = m_map;
                m_map = value;

                // A null map passes null settings to the projection hook.
                OnMapProjectionChanged(m_map?.ProjectionSettings);
                m_geoSelectedTable.Map = m_map;

                if (m_map != null)
                {
                    m_map.Changed += m_map_Changed;
                }

                OnMapChanged(oldMap, m_map);
                ReadyStateWatcher.InformInnerPropertyChanged();
            }
        }

        /// <summary>
        /// Only ProjectionSettings changes matter; the event args are then cast to the
        /// property-changed form to read the new settings.
        /// </summary>
        void m_map_Changed(object sender, LTComponentChangedEventArgs e)
        {
            if (e.GetChangedProperty() != "ProjectionSettings")
            {
                return;
            }
            var lpcea = (LTComponentPropertyChangedEventArgs)e;
            OnMapProjectionChanged((SpatialReference)lpcea.NewValue);
        }

        /// <summary>
        /// Z-order position for the layer among the map's children. Without a layer this asserts
        /// and appends after the last child, or returns 0 without a map.
        /// </summary>
        protected int GetLayerInsertPosition()
        {
            if (m_Symbollayer == null)
            {
                TraceHelper.Assert(false);
                if (Map != null)
                {
                    return Map.Childs.Count;
                }
                return 0;
            }
            int n = ZOrderHelper.GetInsertPosition(m_Symbollayer, Map.Childs);
            return n;
        }

        /// <summary>
        /// Sets the analysis property of the analyse layer.
        /// </summary>
        private void SetOutputLayerAnalyse()
        {
            // Only layers implementing IAnalysisLayer get a back reference to this analysis.
            IAnalysisLayer al = m_Symbollayer as IAnalysisLayer;

            if (al != null)
            {
                al.Analysis = this;
            }
        }

        /// <summary>
        /// Creates the layer when it is missing; this needs a map, since it reads
        /// m_map.DefaultViewport. A layer already under this map is only invalidated. Otherwise it
        /// is taken from its old parent and inserted into the map at its z-order position.
        /// </summary>
        public override void UpdateOutputLayer()
        {
            // updates or creates the layer

            if (m_Symbollayer == null)
            {
                m_Symbollayer = WindowlessComponentFactory.Create(LayerType);
                SetOutputLayerAnalyse();

                m_Symbollayer.Location = m_map.DefaultViewport;
                Map.InsertChild(GetLayerInsertPosition(), m_Symbollayer, m_Symbollayer.Location);

                OnAnalyselayerChanged(null);

                RaiseAnalyseLayerCreated();

            }

            if (Map == m_Symbollayer.Parent)
            {
                m_Symbollayer.Invalidate();
                return;
            }

            var previousLayer = m_Symbollayer;

            if (m_Symbollayer != null && m_Symbollayer.Parent != null)
            {
                WindowlessContainer wm_c = m_Symbollayer.Parent;
                wm_c.Childs.Remove(m_Symbollayer);
            }

            SetOutputLayerAnalyse();
            Map.InsertChild(GetLayerInsertPosition(), m_Symbollayer, m_Symbollayer.Location);

            // The previous layer reference is passed on, though here it is the same object that
            // was moved.
            OnAnalyselayerChanged(previousLayer);
        }

        /// <summary>
        /// Default reaction to a new or moved layer: one geographic base change notification.
        /// </summary>
        protected virtual void OnAnalyselayerChanged(WindowlessComponent previousLayer)
        {
            RaiseChanged(AnalysisChangeType.GeographicBaseChanged, ChangeCategory.ExtendExpiration);

        }

        /// <summary>
        /// Only the label font is scaled: a factor of 2 turns a 10 point font into 20 points; other
        /// sizes stay as they are.
        /// </summary>
        public override void ScaleSizes(double faktor)
        {
            if (LabellingStyle != null && LabellingStyle.Font != null)
            {
                LabellingStyle.Font = FontHelper.Scale(LabellingStyle.Font, (float)faktor);
            }
        }

        /// <summary>
        /// Stored and persisted as is; the constructor starts it at 1.0.
        /// </summary>
        public override double LastRealizedMeasurementFactor
        {
            get; set;
        }

        /// <summary>
        /// Null when no map is set.
        /// </summary>
        public override IMetric GetLayoutMetric()
        {
            return Map?.LayoutMetric;
        }

        /// <summary>
        /// Lists the data source, layer and map bindings, then the geocoder binding and the
        /// geocoder's own bindings when a geocoder exists.
        /// </summary>
        public override System.Collections.Generic.List<BindingDescriptor> GetBindingDesriptors()
        {
            List<BindingDescriptor> bindings = new List<BindingDescriptor>();
            bindings.Add(new AnalysisDataSourceBindingDescriptor(this, (ILTComponent)DataSource));
            bindings.Add(new AnalysisLayerBindingDescriptor(this, AnalyseLayer));
            bindings.Add(new BindingDescriptor(this, "Map", Map, BriveVik.Maps.Analysis.Bindings.BindingDescriptorType.Uses));
            // Without a geocoder only the bindings collected so far are described.
            if (m_geocoder == null)
            {
                return bindings;
            }
            bindings.Add(new AnalysisGeocoderBindingDescriptor(this, "Geocoder", m_geocoder));

            bindings.AddRange(m_geocoder.GetBindingDesriptors());

            return bindings;
        }

        // ---------------------------------------------------------------------------------------
        // LTComponent Overrides
        // ---------------------------------------------------------------------------------------

        protected override void OnEditingModeFinished()
        {
            base.OnEditingModeFinished();
            if (m_bPendingChangeMap)
            {
                Map = m_pendingChangeMapObj;
            }
            m_pendingChangeMapObj = null;
        }

        // ---------------------------------------------------------------------------------------
        // ILayerPointAnalysis support
        // ---------------------------------------------------------------------------------------

        public virtual LayerBoundPointAnalysisCapabilities PointAnalysisCapabilities => LayerBoundPointAnalysisCapabilities.CanChooseLabellingAnchor;

        /// <summary>
        /// Translates a mask on the geocoder's map layer into a filter on this analysis' object
        /// IDs. It needs a MapObjectGeocoder whose layer has a logical layer and an element filter
        /// mask. Rows whose key field value is in the filter contribute their ObjectID; rows with
        /// keys A, B, C and a filter of {B} give [ObjectID(1)].
        /// </summary>
        public IFilter GetLogicalFilter(IMask m)
        {
            if (!(this.Geocoder is MapObjectGeocoder moc))
            {
                return null;
            }

            if (moc.Layer == null)
            {
                return null;
            }

            if (!(m is IMask mask) || moc.Layer.LogicalLayer == null)
            {
                return null;
            }

            var m2 = mask.GetAlternativeMask(moc.Layer.LogicalLayer);

            if (m2 == null)
            {
                return null;
            }

            var efm = m2 as ElementFilterMask;

            if (efm == null)
            {
                return null;
            }

            var ol = new ArrayList();

            var pdsel = GeoReferencableSelectedTable.Columns[moc.m_FieldKey].PropertyDescriptor;

            for (int z = 0; z < GeoReferencableSelectedTable.Count; ++z)
            {
                var c = pdsel.GetValue(GeoReferencableSelectedTable[z]);

                if (efm.ElementFilter.Contains(c))
                {
                    ol.Add(ObjectID(z));
                }
            }

            // The filter's element type comes from the first ID, or string when the list is empty.
            return new ListElementFilter2(ol, ol.Count == 0 ? typeof(string) : ol[0].GetType());
        }

        /// <summary>
        /// Gets a set of styles that is to be rendered as pos/zos arrows on geographic objects.
        /// </summary>
        public ILinearStyle StylePosArrows
        {
            get
            {
                return OnGetStylePosArrows();
            }
        }

        /// <summary>
        /// Hook; the base analysis draws no arrows.
        /// </summary>
        protected virtual ILinearStyle OnGetStylePosArrows()
        {
            return null;
        }

        // ---------------------------------------------------------------------------------------

        public override void Dispose()
        {
            MarkDisposed();

            this.Changed -= RecordbasedAnalysis_Changed;

            if (m_map != null)
            {
                m_map.Changed -= m_map_Changed;
            }

            IAnalysisLayer al = AnalyseLayer as IAnalysisLayer;
            if (al != null)
            {
                al.Analysis = null; // prevent memory leak
            }

            if (m_resultTable != null)
            {
                m_resultTable.Dispose();
            }

            if (m_geoSelectedTable != null)
            {
                m_geoSelectedTable.ListChanged -= m_geoSelectedTable_Changed;
                m_geoSelectedTable.Dispose();
            }
            if (Table != null)
            {
                Table.ListChanged -= m_Table_Changed;
            }

            base.Dispose();
        }


        /// <summary>
        /// Rectangle queries are available only when the geocoder supports row lookup in a
        /// rectangle for the working table.
        /// </summary>
        bool IEfficientGetObjectsInRectSupport.IsSupported()
        {
            return this.Geocoder is IRowsInRectSupport _iris &&
                _iris.IsGetRowIndicesInRectAvailable(this.GeoReferencableSelectedTable);
        }

        IEnumerable<int> IEfficientGetObjectsInRectSupport.GetObjectsInRect(RectangleF bounds)
        {   // returns object or registered table identifiers

            if (this.GeoReferencableSelectedTable is DataSource dsgrst &&
                this.Geocoder is IRowsInRectSupport iris &&
                iris.IsGetRowIndicesInRectAvailable(dsgrst))
            {
                // it would be better do write a wrapper column for the table which gives back registered identifiers (i.e. index mapping), called StandardSearchColumn
                // sollte aber eine default Column, die ihren inneren und äußeren Wert identisch definiert...
                // siehe StandardSearchColumn

                var outerObjs = iris.GetRowIndicesInRect(dsgrst, new GeoBounds(bounds, this.Map.ProjectionSettings));
                // Negative indices from the geocoder are dropped; the bounds are given in the
                // map's projection settings.
                return outerObjs.Where(_oi => _oi >= 0);
            }

            return Enumerable.Empty<int>();
        }

        /// <summary>
        /// The analysis name serves as its physical key.
        /// </summary>
        string IPhysicalKey.GetPhysicalKey()
        {
            string name = this.Name;
            return name;
        }

        /// <summary>
        /// Sealed so that a pending classification update always runs before any editor is built;
        /// subclasses supply the editor through InternalGetEditor.
        /// </summary>
        public sealed override AnalysisEditor GetEditor()
        {
            if (IsUpdateDynamicKlassifizierungPending)
            {
                ForcePendingUpdateDynamicKlassifizierung();
            }

            return InternalGetEditor();
        }

        protected virtual AnalysisEditor InternalGetEditor()
        {
            return null;
        }

        // ---------------------------------------------------------------------------------------
        // Tags and Tagexpanding
        // ---------------------------------------------------------------------------------------

        // LabelTags 
        //
        // {0}-{999999999} Values of current row, columns identified with indices (column[0] is the ID Column)
        // {0.2222222} colum of current row, identified with column name
        // The values of a column can be grouped by calling TagName?param=1&param2=2&... TagName comma separated list of parameters e.g. list counting, list listing, OpenClient 

        object ITagExpanderExt.DataSource
        {
            get
            {
                return GeoReferencableSelectedTable;
            }
        }

        /// <summary>
        /// The key column named here is the __RowIndex column, not the primary key.
        /// </summary>
        string ITagExpanderExt.KeyColumns => GeoReferencableSelectedTable.Columns[this.GetGeoSelTabRowIndexColumn()].Name;

        /// <summary>
        /// Resolves a tag's column once and caches the descriptor and converter in the tag info
        /// store. A tag whose column is not found gets a null descriptor, which ExpandTags turns
        /// into an error result.
        /// </summary>
        TagInfo GetTagInfo(Tag t)
        {
            if (m_tis == null)
            {
                m_tis = new TagInfoStore();
            }
            TagInfo ti = m_tis.GetTagInfo(t);
            if (ti != null)
                return ti;

            ti = new TagInfo();

            ti.BrackedMacro = MapBasedAnalysis.Bracked(t.ColumnName);

            var column = this.GeoReferencableSelectedTable == null || t == null
                ? null
                : MapBasedAnalysis.GetColumnForTag(this.GeoReferencableSelectedTable, t);

            ti.PropertyDescriptor = column == null ? null : column.PropertyDescriptor;

            if (ti.PropertyDescriptor != null)
            {
                ti.TypeConverter = ti.PropertyDescriptor.Converter;
            }
            m_tis.SetTagInfo(t, ti);
            return ti;
        }

        /// <summary>
        /// Allows to expand custom tags and override standard functionality.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        protected virtual TagValuePair ExpandCustomTag(object key, Tag tag)
        {
            return null;
        }

        /// <summary>
        /// The key is an object ID. It is converted to the key column's type, and the matching rows
        /// are found once through an indexed FindAny and reused for every tag. The iterator is
        /// lazy, so the exception for a missing ID column is thrown when enumeration starts.
        /// </summary>
        IEnumerable<TagValuePair> ITagExpander.ExpandTags(object key, IEnumerable<Tag> tags)
        {
            int[] indizes = null;

            // Note: there is DatenSource/GeoSelTab & MapSource

            int idaa = this.ObjectIDColumn;
            if (idaa < 0)
                throw new InvalidOperationException("209476283: ObjectIDColumn<0");

            var keyCol = GeoReferencableSelectedTable.Columns[idaa];

            foreach (var t in tags)
            {
                TagInfo ti = GetTagInfo(t);

                // A custom expansion takes precedence over the column lookup and is used even when
                // the key is null.
                TagValuePair tvpCustom = ExpandCustomTag(key, t);

                if (tvpCustom != null)
                {
                    yield return tvpCustom;
                }
                else if (key == null)
                {
                    yield return TagValuePair.CreateErrorResult(t);
                }
                else
                {
                    PropertyDescriptor pd = ti.PropertyDescriptor;

                    if (pd != null && keyCol != null)
                    {
                        if (indizes == null)
                        {
                            // For an int key column, the key "42" becomes 42, FindAny may return
                            // rows [17], and every tag then reads row 17. A key that cannot be
                            // converted makes ChangeType throw.
                            object typedKey = Convert.ChangeType(key, keyCol.DataType);

                            var el = GeoReferencableSelectedTable.FindAny(keyCol, typeof(BriveVik.Data.Common.Indexing.LTKeyComparerIndex), typedKey);
                            indizes = el == null
                                ? new int[0]
                                : el.Values.ToArray();
                        }
                        object[] cv = indizes.Select(
                            _idx => pd.GetValue(GeoReferencableSelectedTable[_idx])
                            ).ToArray();

                        // Exactly one matching row is required; no match or several matches give a
                        // null value.
                        if (cv.Length != 1)
                        {
                            TraceHelper.Assert(false);
                            yield return new TagValuePair(t, null);
                        }
                        else
                        {
                            TypeConverter tcv = ti.TypeConverter;
                            yield return new TagValuePair(t, cv[0], tcv);
                        }
                    }
                    else
                    {
                        yield return TagValuePair.CreateErrorResult(t);
                    }
                }
            }
        }

        #region Analysis Drawing methods

        public void BeginDraw(AnalysisPaintArgs paintArgs)
        {
            // nothing to do
        }

        public void EndDraw(AnalysisPaintArgs paintArgs)
        {
            // nothing to do
        }

        #endregion

        /// <summary>
        /// Padding is a tenth of the font size, capped by the caller's maximum: a 12 point font
        /// gives 1.2, reduced to 1 if MaxLabelPadding is 1.
        /// </summary>
        protected virtual float GetLabelPadding(DrawAnalysisLabelArgs labellingArgs)
        {
            float labelPadding = LabellingStyle.Font.Size * 0.1f;
            return Math.Min(labellingArgs.MaxLabelPadding, labelPadding);
        }

        /// <summary>
        /// Draws (or, with MeasureOnly, only measures) the label of an object beside its bounds, on the
        /// side the anchor names, with the analysis' labelling style. Returns the rectangle of the label.
        /// </summary>
        public virtual RectangleF DrawLabel(DrawAnalysisLabelArgs labellingArgs)
        {
            if (labellingArgs == null)
                throw new ArgumentNullException(nameof(labellingArgs));
            BasicTextualStyle2 bts = LabellingStyle as BasicTextualStyle2;
            if (bts == null || AllObjectLabelsAreEmpty)
                return RectangleF.Empty;
            string text = GetObjectLabel(labellingArgs.ObjectIndex);
            if (string.IsNullOrEmpty(text))
                return RectangleF.Empty;

            // The anchor is taken from the call's setting, with the analysis' LabellingAnchor
            // passed along to ToAnchorStyles.
            AnchorStyles anchor = labellingArgs.LabellingAnchor.ToAnchorStyles(LabellingAnchor);
            RectangleF rect = labellingArgs.ObjectBounds;
            float fPadding = GetLabelPadding(labellingArgs);
            // The object bounds grow by the padding on every side, so the label starts away from
            // the marker.
            rect.Inflate(fPadding, fPadding);

            StringFormat sf = null;
            // Computes the anchor point and the string alignment for the chosen side of the padded
            // bounds.
            BriveVik.Common.Graphics.Labelling.LabellingHelper.InitFromAnchor(rect, anchor, ref sf, out PointF fpt, false);
            try
            {
                // Without a graphics only the size is wanted: a desktop graphics with the
                // transform of the call measures.
                if (labellingArgs.MeasureOnly || labellingArgs.Graphics == null)
                {
                    using (IGraphics g2 = BriveVik.Drawing.Winforms.Desktop.GetGraphics())
                    {
                        if (labellingArgs.GraphicsTransform != null)
                            g2.Transform = labellingArgs.GraphicsTransform;
                        return bts.MeasureString(g2, labellingArgs.StylingContext, text, fpt, sf, labellingArgs.SignatureAdaptionScale);
                    }
                }

                IGraphics g = labellingArgs.Graphics;
                // The label is measured before it is drawn, and the measured rectangle is what the
                // method returns.
                RectangleF rtResult = bts.MeasureString(g, labellingArgs.StylingContext, text, fpt, sf, labellingArgs.SignatureAdaptionScale);
                // Styles with their own draw support get the alignment from the computed string
                // format; the rest draw through the basic style.
                if (LabellingStyle is ITextualStyleDrawSupport drawSupport)
                {
                    TextualStyleDrawArgs args = new TextualStyleDrawArgs(g, text, fpt);
                    args.StylingContext = labellingArgs.StylingContext;
                    args.OverrideHorizontalAlignment = sf.Alignment;
                    args.OverrideVerticalAlignment = sf.LineAlignment;
                    args.OffsetRectByAlignment = false;
                    drawSupport.DrawString(args);
                }
                else
                {
                    bts.DrawString(g, text, fpt, sf, labellingArgs.SignatureAdaptionScale, true);
                }
                return rtResult;
            }
            finally
            {
                sf.Dispose();
            }
        }

        #region Labelling

        /// <summary>
        /// Gets the collection of columns that are available for labelling.
        /// </summary>
        public IEnumerable<Column> AvailableLabellingColumns
        {
            // Returns the working table's columns, or an empty array without a data source.
            get
            {

                TraceHelper.Assert(DataSource != null);
                if (DataSource == null)
                {
                    return Array.Empty<Column>();
                }
                return GeoReferencableSelectedTable.Columns;

            }
        }

        protected virtual bool InternalGetSupportsLabelling()
        {
            return true;
        }

        /// <summary>
        /// Delegates to the virtual InternalGetSupportsLabelling, which returns true by default.
        /// </summary>
        public bool SupportsLabelling()
        {
            return InternalGetSupportsLabelling();
        }

        public AnchorStyles LabellingAnchor
        {
            get
            {
                return m_labellingAnchor;
            }
            // A change raises a detail change with layout impact, reports old and new values, and
            // invalidates the layer so labels move.
            set
            {
                if (LabellingAnchor == value)
                {
                    return;
                }
                AnchorStyles osl = LabellingAnchor;
                m_labellingAnchor = value;
                RaiseChanged(AnalysisChangeType.DetailsChanged, ChangeCategory.LayoutDataHolder | ChangeCategory.ExtendExpiration);
                RaisePropertyChanged(nameof(LabellingAnchor), osl, LabellingAnchor);

                InvalidateLayer();
            }
        }

        public IMutualTextualStyle LabellingStyle
        {
            get
            {
                return m_labellingStyle;
            }
            // Accepts only BasicTextualStyle2 instances or null; any other style throws. The
            // handler moves from the old style to the new one, so later edits to the style still
            // trigger redraws.
            set
            {
                if (m_labellingStyle == value)
                {
                    return;
                }
                if (value != null)
                {
                    if (!(value is BasicTextualStyle2))
                    {
                        throw new NotImplementedException("Die Funktionalität ist nur für BasicTextualStyle2 implementiert.");
                    }
                }
                IMutualTextualStyle osl = LabellingStyle;
                DetachLabellingStyle();
                m_labellingStyle = value;
                AttachLabellingStyle();
                RaiseChanged(AnalysisChangeType.DetailsChanged, ChangeCategory.LayoutDataHolder | ChangeCategory.ExtendExpiration);
                RaisePropertyChanged(nameof(LabellingStyle), osl, LabellingStyle);
            }
        }

        void AttachLabellingStyle()
        {
            if (LabellingStyle == null)
                return;

            LabellingStyle.PropertyChanged += LabellingStyle_PropertyChanged;
        }

        void DetachLabellingStyle()
        {
            if (LabellingStyle == null)
                return;

            LabellingStyle.PropertyChanged -= LabellingStyle_PropertyChanged;
        }


        /// <summary>
        /// Any property edit on the labelling style is treated as a layout-relevant detail change
        /// and redraws the layer.
        /// </summary>
        void LabellingStyle_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseChanged(AnalysisChangeType.DetailsChanged, ChangeCategory.LayoutDataHolder | ChangeCategory.ExtendExpiration);
            InvalidateLayer();
        }

        /// <summary>
        /// Default labelling style in pixel units with unit editing turned off by a value of 0.
        /// </summary>
        void InitLabelling()
        {
            BasicTextualStyle2 bts = new BasicTextualStyle2();
            bts.Unit = Units.Pixel;
            bts.AllowUserEditUnit = 0;
            m_labellingStyle = bts;


            AttachLabellingStyle();
        }

        /// <summary>
        /// Layer label defaults are not supported: the getter is always false, and the setter
        /// ignores its value.
        /// </summary>
        public bool UseLayerLabelDefaults
        {
            get
            {
                return false;
            }
            set
            {
                // nichts zu tun.
            }
        }

        public bool CanUseLayerLabelDefaults
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Both builders expand tags through this object and share DefaultText; this must run after
        /// any change to a template or the default text, which the setters do.
        /// </summary>
        void UpdateTaggedStringBuilder()
        {
            m_tsbBeschriftung.TagExpander = this;
            m_tsbBeschriftung.TextTemplate = m_textFormat;
            m_tsbBeschriftung.DefaultText = DefaultText;

            m_tsbTooltip.TagExpander = this;
            m_tsbTooltip.TextTemplate = m_tooltipTextFormat;
            m_tsbTooltip.DefaultText = DefaultText;
        }

        /// <summary>
        /// True when the label template is null, empty or whitespace; DrawLabel then draws nothing.
        /// </summary>
        protected bool AllObjectLabelsAreEmpty
        {
            get
            {
                return string.IsNullOrWhiteSpace(TextFormat);
            }
        }

        // ---

        public string GetObjectLabel(int nObjIdx)
        {
            if (DataSource == null)
                return string.Empty;

            object objectKey = ObjectID(nObjIdx);

            if (objectKey == null)
                return string.Empty;

            return m_tsbBeschriftung.GetText(objectKey);
        }

        public string TextFormat
        {
            get
            {
                return m_textFormat;
            }
            set
            {
                if (TextFormat == value)
                {
                    return;
                }
                // The builder is updated before the hook and the events, so listeners already see
                // labels from the new template.
                string os = m_textFormat;
                m_textFormat = value;
                UpdateTaggedStringBuilder();
                OnTextFormatChanged(os);
                RaiseChanged(AnalysisChangeType.DetailsChanged, ChangeCategory.LayoutDataHolder | ChangeCategory.ExtendExpiration);
                RaisePropertyChanged(nameof(TextFormat), os, TextFormat);
                InvalidateLayer();
            }
        }

        protected virtual void OnTextFormatChanged(string previousTextFormat)
        {
        }

        public string DefaultText
        {
            get
            {
                return m_defaultText;
            }
            set
            {
                if (DefaultText == value)
                {
                    return;
                }
                // Default text changes affect both labels and tooltips, since both builders
                // receive it.
                string os = m_defaultText;
                m_defaultText = value;

                UpdateTaggedStringBuilder();

                RaiseChanged(AnalysisChangeType.DetailsChanged, ChangeCategory.LayoutDataHolder | ChangeCategory.ExtendExpiration);
                RaisePropertyChanged(nameof(DefaultText), os, DefaultText);
                InvalidateLayer();
            }
        }

        // ---

        public string TooltipTextFormat
        {
            get
            {
                return m_tooltipTextFormat;
            }
            set
            {
                if (TooltipTextFormat == value)
                {
                    return;
                }
                // Tooltip changes refresh the builder and raise a detail change without a layout
                // category, and they do not invalidate the layer.
                var osl = m_tooltipTextFormat;
                m_tooltipTextFormat = value;

                UpdateTaggedStringBuilder();

                RaiseChanged(AnalysisChangeType.DetailsChanged, ChangeCategory.ExtendExpiration);
                RaisePropertyChanged(nameof(TooltipTextFormat), osl, TooltipTextFormat);
            }
        }

        /// <summary>
        /// Plain flag; it is persisted, and the constructor turns it on.
        /// </summary>
        public bool TooltipsEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// The key is an object ID, expanded through the tooltip template.
        /// </summary>
        public string GetTooltipText(object key)
        {
            return m_tsbTooltip.GetText(key);
        }

        public virtual char GetTooltipSeparator()
        {
            // By Default the Editbox height will be calculated with embedded newlines. The tooltipseperator is by default LTCrLf.
            // For columns with expected linebreaks e.g. this method can be overloards and return a carriage return which will not
            // be expanded as newline while tooltip expansion.
            return default;
        }

        #endregion

        /// <summary>
        /// Tooltips count as empty when the tooltip template is null, empty or whitespace.
        /// </summary>
        bool ITooltipProvidingAnalysis.AllTooltipsEmpty => string.IsNullOrWhiteSpace(this.m_tsbTooltip?.TextTemplate);

        protected bool BuildingResultTable
        {
            get
            {
                return m_bBuildingResultTable;
            }
        }

        /// <summary>
        /// Appends the addition after a space: "Sales" with "2" gives "Sales 2"; a null or empty
        /// addition returns the text unchanged.
        /// </summary>
        static string GetCaptionRenamingWithAddition(string s, string captionRenamingAdd)
        {
            if (string.IsNullOrEmpty(captionRenamingAdd))
                return s;
            return $"{s} {captionRenamingAdd}";
        }

        /// <summary>
        /// Creates the ResultTable on a DataSource. see <see cref="RecordbasedAnalysis.InitializeResultTable"/>
        /// </summary>
        protected virtual IDataSource CreateResultTable()
        {
            // Name and caption are copied once at creation; GetResultTable copies the name again
            // on each call.
            var _rt = new RecordbasedAnalysisTable(this);
            _rt.Name = this.Name;
            _rt.Caption = this.Caption;
            return _rt;
        }

        /// <summary>
        /// Initializes a result table created by <see cref="CreateResultTable"/>.
        /// </summary>
        /// <param name="dataSource"></param>
        /// <returns>Indicates wether the result table could be initialized. Returns false if the the result table could not be initialized, it will be returned as much as possible leaving the datasource unchanged.</returns>
        protected virtual bool InitializeResultTable(IDataSource dataSource)
        {
            // Rebinds only when the table is marked invalid or has no inner source, and only when
            // the working table can deliver data. It returns true after rebinding and false
            // otherwise. The caption is saved before rebinding and put back if rebinding changed
            // it.
            var _rt = (RecordbasedAnalysisTable)dataSource;

            bool initResultTable = _invalidResultTable || _rt.InnerDataSource == null;
            if (initResultTable)
            {
                if (m_geoSelectedTable != null && m_geoSelectedTable.CanGetData)
                {
                    if (_rt.Analyse != this)
                    {
                        _rt.Analyse = this;
                    }

                    string ec = _rt.Caption;

                    if (_rt.InnerDataSource != m_geoSelectedTable)
                    {
                        _rt.SetDataSource(m_geoSelectedTable);
                    }

                    if (!_rt.ReadOnly)
                    {
                        _rt.ReadOnly = true;
                    }
                    if (_rt.Caption != ec)
                    {
                        _rt.Caption = ec;
                    }

                    return true;
                }
            }
            return false;
        }

        public override void ResetResultTable()
        {
            // The field is cleared before disposal, so the next GetResultTable creates a fresh
            // table.
            var drt = m_resultTable;
            m_resultTable = null;
            if (drt != null)
            {
                drt.Dispose();
            }
        }

        /// <summary>
        /// Invalidate the result Table Contents, without removing the column layout of an existing ResultTable.
        /// </summary>
        public override void InvalidateResultTable()
        {
            // Only a RecordbasedAnalysisTable is reset and marked invalid; the next GetResultTable
            // rebinds it.
            if (m_resultTable is RecordbasedAnalysisTable)
            {
                _invalidResultTable = true;
                m_resultTable.Reset();
            }
        }

        /// <summary>
        /// Copies the working table's __RowIndex column under BaseRowIndexColumnName as a hidden,
        /// read-only identity column. When that column is missing, the error is reported and a
        /// standalone row index column is used.
        /// </summary>
        Column CreateInnerRowIndexColumn()
        {
            Column idx = null;

            Column inner = m_geoSelectedTable.Columns["__RowIndex"];

            if (inner == null)
            {
                TraceHelper.Assert(false);
                var err = new Exception(string.Format("Die Tabelle {0} hat keine RowIndexColumn.", Table.Caption));
                TraceHelper.TraceAndReportError(err);
                idx = new BriveVik.Data.Common.Columns.RowIndexColumn();
            }
            else
            {
                idx = new Column(inner);
            }


            idx.HasSettings = true;

            idx.HasIdentity = true;

            idx.ReadOnly = true;
            idx.Name = BaseRowIndexColumnName;
            idx.Caption = RecordbasedAnalysis_Resources.InnererZeilenindex;

            idx.Hidden = true;

            return idx;
        }

        protected bool IsResultTableCreated()
        {
            return m_resultTable != null;
        }

        /// <summary>
        /// Returns null while a build is already running. Otherwise it creates the table if needed
        /// and rebinds it, collects the columns to keep (row index, row state, base row index and
        /// key), lets subclasses add result columns, and removes the rest. The name is copied even
        /// when no rebind took place.
        /// </summary>
        public override IDataSource GetResultTable()
        {
            if (m_bBuildingResultTable)
            {
                return null;
            }

            m_bBuildingResultTable = true;

            BeginIgnoreKlassifizierungUpToDate();
            try
            {
                if (m_resultTable == null)
                {
                    m_resultTable = (DataSourceBase)CreateResultTable();
                }
                if (InitializeResultTable(m_resultTable))
                {
                    _invalidResultTable = false;

                    var ft = m_geoSelectedTable;
                    List<Column> cu = null;
                    cu = new List<Column>();

                    BriveVik.Data.Common.Columns.RowIndexColumn c_ri = null;
                    // Existing columns are looked up by name and reused, so the layout of a table
                    // read from XML or built earlier is kept.
                    if (m_resultTable.Columns.Contains("__RowIndex"))
                    {
                        c_ri = (BriveVik.Data.Common.Columns.RowIndexColumn)m_resultTable.Columns["__RowIndex"];
                    }
                    else
                    {
                        c_ri = new BriveVik.Data.Common.Columns.RowIndexColumn();
                        m_resultTable.Columns.Add(c_ri);
                    }

                    cu.Add(c_ri);

                    if (m_resultTable.Columns.Contains(BriveVik.Data.Common.Columns.RowState.RowStateColumn.RowStateColumnName))
                    {
                        cu.Add(m_resultTable.Columns[BriveVik.Data.Common.Columns.RowState.RowStateColumn.RowStateColumnName]);
                    }

                    Column c_baseRowIndex = null;

                    if (m_resultTable.Columns.Contains(BaseRowIndexColumnName))
                    {
                        c_baseRowIndex = m_resultTable.Columns[BaseRowIndexColumnName];
                    }
                    else
                    {
                        c_baseRowIndex = CreateInnerRowIndexColumn();
                        m_resultTable.Columns.Add(c_baseRowIndex);
                    }

                    cu.Add(c_baseRowIndex);


                    // wenn der Primärschlüssel zu komplex ist, dann brauchen wir die RecordNumber...

                    if (m_geoSelectedTable.PrimaryKey.Length == 1)
                    {
                        Column c_PrimaryKey = ft.Columns[m_geoSelectedTable.PrimaryKey[0]];
                        string ipdname = "Key_" + c_PrimaryKey.DataType.ToString();

                        Column c_pkey = null;
                        if (!m_resultTable.Columns.Contains(ipdname))
                        {
                            c_pkey = new Column(c_PrimaryKey);
                            m_resultTable.Columns.Add(c_pkey);
                        }
                        else
                        {
                            c_pkey = m_resultTable.Columns[ipdname];
                            c_pkey.InnerColumnName = c_PrimaryKey.Name;
                        }


                        c_pkey.HasSettings = true;

                        c_pkey.HasIdentity = true;

                        c_pkey.ReadOnly = true;
                        BriveVik.Maps.Analysis.Data.ResultTables.Columns.UniqueColumnNaming.SelectUniqueName(c_pkey, ipdname, m_resultTable.Columns);
                        c_pkey.Caption = RecordbasedAnalysis_Resources.Primaerschluessel;


                        c_pkey.DataType = c_PrimaryKey.DataType;
                        c_pkey.TypeConverter = c_PrimaryKey.TypeConverter;
                        c_pkey.TypeEditor = c_PrimaryKey.TypeEditor;
                        cu.Add(c_pkey);

                        // The copied key column becomes the result table's primary key.
                        m_resultTable.PrimaryKey = new string[] { c_pkey.Name };
                    }
                    else
                    {
                        // Without a single key a record number column is added, but the result
                        // table is keyed by the base row index column.
                        string ipdname = "__Key_RN_";
                        Column c_pkey = null;

                        if (!m_resultTable.Columns.Contains(ipdname))
                        {
                            c_pkey = new RecordNumberColumn();
                            BriveVik.Maps.Analysis.Data.ResultTables.Columns.UniqueColumnNaming.SelectUniqueName(c_pkey, ipdname, m_resultTable.Columns);
                            m_resultTable.Columns.Add(c_pkey);
                        }
                        else
                        {
                            c_pkey = m_resultTable.Columns[ipdname];
                        }


                        cu.Add(c_pkey);


                        // The base row index stays consistent with ObjectID, which returns
                        // __RowIndex values when no single key exists.
                        m_resultTable.PrimaryKey = new string[] { c_baseRowIndex.Name };
                    }


                    // The helper knows the columns collected so far, so RemoveUnusedColumns drops
                    // only those that were neither collected nor added by
                    // InternalAddResultColumns.
                    var rtch = new RecordbasedResultTableColumnsHelper();

                    rtch.Analyse = this;

                    rtch.UsedColumns = cu;

                    InternalAddResultColumns(rtch, m_resultTable);

                    rtch.RemoveUnusedColumns(m_resultTable);
                }
            }
            finally
            {
                EndIgnoreKlassifizierungUpToDate();
                m_bBuildingResultTable = false;
            }

            m_resultTable.Name = this.Name;// Enthaelt die Analysis einen Namen -> durchreichen...
            return m_resultTable;
        }

        /// <summary>
        /// Reading this may build the result table, and it returns null during a build. The result
        /// is the first primary key column, else the base row index column when present, else null.
        /// </summary>
        public string OuterGroupByColumnName
        {
            get
            {
                var rt = GetResultTable();
                if (rt == null)
                    return null;

                if (rt.PrimaryKey == null || rt.PrimaryKey.Length == 0)
                {
                    if (rt.Columns.Contains(BaseRowIndexColumnName))
                    {
                        return BaseRowIndexColumnName;
                    }
                    return null;
                }
                return rt.PrimaryKey[0];
            }
        }

        /// <summary>
        /// Columns are inserted from position 0 in this order: result columns, moved-object
        /// columns, then geocoder columns.
        /// </summary>
        protected virtual void InternalAddResultColumns(RecordbasedResultTableColumnsHelper rtch, DataSourceBase resultTable)
        {
            // Order of insertion
            // defines the Column position

            rtch.InsertPosition = 0;
            rtch.AddResultColumns(m_resultTable);
            rtch.AddMovedObjectsColumns(m_resultTable);
            rtch.AddGeocoderToResultTable(this.Geocoder, m_resultTable, string.Empty);
        }

        /// <summary>
        /// Only the default label column is included in layer search.
        /// </summary>
        bool ILayerSearchHints.IncludeInSearch(PropertyDescriptor pd)
        {
            if (pd.Name == LabelColumn.DefaultName)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Takes a row position, turns it into its object ID, and finds that ID in the result
        /// table's grouping column. With a single key the ID is matched in the copied key column,
        /// otherwise in the base row index column. It returns -1 without a result table or ID.
        /// </summary>
        int ObjectIDToResultTableIndex(int objectId)
        {
            if (m_resultTable == null)
            {
                return -1;
            }
            object o = this.ObjectID(objectId);
            if (o == null)
            {
                return -1;
            }
            int n = m_resultTable.Find(this.OuterGroupByColumnName, o);
            return n;
        }

        int IResultTableIndexMapping.ObjectIDToResultTableIndex(int objectId)
        {
            return this.ObjectIDToResultTableIndex(objectId);
        }

        /// <summary>
        /// Ignored while the result table is being built or when it is not a ResultTable. Otherwise
        /// only the row matching the moved object is refreshed.
        /// </summary>
        void ILayerBoundPointAnalysis.InformLayerObjectMoved(int n)
        {
            if (m_bBuildingResultTable || !(m_resultTable is ResultTable)) return;

            ResultTable rt = m_resultTable as ResultTable;

            int outerRowIndex = this.ObjectIDToResultTableIndex(n);
            if (outerRowIndex >= 0)
            {
                rt.InformRowChanged(outerRowIndex);
            }
        }

        public bool SupportsProjecting
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Reprojection is handled through the map's ProjectionSettings in OnMapProjectionChanged;
        /// this call changes nothing.
        /// </summary>
        public void ProjectTo(GeoProjectionArgs e)
        {
        }
    }
}

namespace BriveVik.Maps.Analysis.Recordbased  
{

}
