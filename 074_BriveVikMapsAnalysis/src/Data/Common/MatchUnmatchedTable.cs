/*
 * Filters and joins table rows against map content. AggregatedTableWithLayerMatch keeps a row only
 * when its group-by value keys an element of the bound GeographicLayer. It can also require that
 * element to be partially visible, and it can drop DBNull keys. CompleteLayerJoinedTable
 * full-outer-joins a layer (left, keyed on "Key") with a data table (right, keyed on the group-by
 * column). MapBoundGeocodableTable keeps rows whose geocoded position is valid and, in
 * VisibleMatched mode, lies inside a mask. The filtering classes share one pattern: component
 * setters unhook the old instance's events, store the new one and hook it again, and they Reset
 * when filtering is possible. OnFilter then rebuilds m_FilterIndex from the positions yielded by
 * m_FilterIndexChain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;

using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Specialized;
using BriveVik.Maps.Analysis.Common.Data;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Xml;
using BriveVik.Maps.Analysis.Data.ResultTables.Columns;

namespace BriveVik.Maps.Analysis.Data.Common
{
    public class AggregatedTableWithLayerMatch: AggregatedTable
    {
        private GeographicLayer m_layer;
        /// <summary>
        /// When false, a row whose group-by value is DBNull is dropped even if the layer has an
        /// element for that key.
        /// </summary>
        private bool m_bMatchDbNullKeys;

        /// <summary>
        /// Matches the DefaultValue attribute on DataInspectionOptions.
        /// </summary>
        private DataInspectionOps m_diOps = DataInspectionOps.Matched;

        public AggregatedTableWithLayerMatch()
        {
            // Filters only while bound to a layer; a table without one (Graphanalyse's, whose pairs
            // are matched by its LayerBoundFilteredTable) keeps all rows.
            m_FilterIndex.EnabledHandler = () => m_layer != null;
        }

        public override void Dispose()
        {
            // Clearing Layer through the setter detaches the three layer event handlers before the
            // base disposal runs.
            Layer = null;

            base.Dispose();
        }

        public GeographicLayer Layer
        {
            get { return m_layer; }
            set
            {
                // Reference comparison means that reassigning the same layer neither re-subscribes
                // nor resets.
                if (ReferenceEquals(m_layer,value))
                    return;

                if (null != m_layer)
                {
                    m_layer.ReadyStateChanged -= m_layer_ReadyStateChanged;
                    m_layer.PhysicalMapChanged -= m_layer_PhysicalMapChanged;
                    m_layer.Changed -= m_layer_Changed;
                }

                m_layer = value;
                // Runs after the old layer is unhooked and before the new one is hooked; it resets
                // only when CanFilter holds for the new layer.
                HandleLayerChanged();

                if (null != m_layer)
                {
                    m_layer.Changed += m_layer_Changed;
                    m_layer.PhysicalMapChanged += m_layer_PhysicalMapChanged;
                    m_layer.ReadyStateChanged += m_layer_ReadyStateChanged;
                }
            }
        }

        void m_layer_ReadyStateChanged(object sender, EventArgs e)
        {
            HandleLayerChanged();
        }

        void m_layer_Changed(object sender, LTComponentChangedEventArgs e)
        {
            // Only a physical map replacement or a change of the "Mask" property resets the
            // filter; other layer property changes are ignored here.
            if (!MustResetFilter(e))
                return;

            HandleLayerChanged();
        }

        void m_layer_PhysicalMapChanged(object sender, EventArgs e)
        {
            HandleLayerChanged();
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        void HandleLayerChanged()
        {
            if (CanFilter)
                Reset();
        }

        /// <summary>
        /// Decides which layer changes can alter the matched set: a PhysicalMapChangedEventArgs, or
        /// a change whose changed property is named "Mask".
        /// </summary>
        private static bool MustResetFilter(LTComponentChangedEventArgs e)
        {
            if (e is GeographicLayer.PhysicalMapChangedEventArgs)
                return true;

            if (e.GetChangedProperty() == "Mask")
                return true;

            return false;
        }

        [DefaultValue(DataInspectionOps.Matched)]
        public DataInspectionOps DataInspectionOptions
        {
            get
            {
                return m_diOps;
            }
            set
            {
                // Unlike the Layer setter, this invalidates the filter and cached results rather
                // than calling Reset.
                if (m_diOps == value)
                    return;
                
                m_diOps = value;
                InvalidateFilter();
                InvalidateCachedResults();
            }
        }

        public bool MatchDBNullKeys
        {
            get
            {
                return m_bMatchDbNullKeys;
            }
            set
            {
                if (m_bMatchDbNullKeys == value)
                    return;

                m_bMatchDbNullKeys = value;
                InvalidateFilter();
                InvalidateCachedResults();
            }
        }

        /// <summary>
        /// Must be paired with AfterModifyColumnDefs: events stay disabled between the two calls
        /// while columns are edited.
        /// </summary>
        public void BeforeModifyColumnDefs()
        {
            InternalDisableEvents();
        }

        public void AfterModifyColumnDefs()
        {
            InternalEnableEvents();
            // Rebuilds the table once after events are re-enabled, so the new column set is
            // applied in a single reset.
            Reset();
        }

        internal int GetOuterIndex(int innerIndex)
        {
            return GetOuterIndex(this, innerIndex);
        }

        private Column GroupByColumn
        {
            get
            {
                // A null GroupByColumnName yields no column, which makes CanFilter false.
                return null != GroupByColumnName  ? Columns[GroupByColumnName] : null;
            }
        }

        private bool CanFilter
        {
            get
            {
                // Filtering needs all three: a layer, a ready layer, and a resolvable group-by
                // column.
                return Layer != null && Layer.Ready && GroupByColumn != null;
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        protected override void OnFilter()
        {
            base.OnFilter();

            // The index is cleared before the readiness checks, so a table whose layer is not ready
            // or that has no group-by column shows no rows rather than the previous result.
            m_FilterIndex.Capacity = 0;

            if (null == Layer)
            {
                return;
            }

            if (!Layer.Ready)
            {
                return;
            }

            int startTime = Environment.TickCount;
            // Number of rows handed on by the preceding filter stage; GetNextIndex(i) maps each
            // position to an inner row index.
            int inputCount = m_FilterIndexChain.GetNextCount();

            int index;
            object innerRow;

            int matchCount = 0;

            List<int> match = new List<int>(inputCount);

            Column groupByColumn = GroupByColumn;

            if (null == groupByColumn)
            {
                return;
            }

            for (int i = 0; i < inputCount; i++)
            {
                index = m_FilterIndexChain.GetNextIndex(i);
 
                var doMatch = false;

                innerRow = GetInnerRow(index, -1);
                
                object groupValue = groupByColumn.PropertyDescriptor.GetValue(innerRow);

                // The group-by value is the lookup key into the layer's logical elements; a
                // missing element means the row is unmatched.
                ILayerElement element = Layer.LogicalLayer.Elements[groupValue];

                doMatch = element != null;

                // VisibleMatched adds the visibility test. For example, a key whose element exists
                // but is not partially visible is kept under Matched and dropped under
                // VisibleMatched.
                if (m_diOps == DataInspectionOps.VisibleMatched)
                {
                    doMatch = element != null && element.PartiallyVisible;
                }

                // The DBNull test only runs for rows that already matched, so it can only remove
                // rows, never add them.
                if ((!MatchDBNullKeys) & doMatch)
                {
                    if (groupValue is DBNull)
                    {
                        doMatch = false;
                    }
                }
                
                if (doMatch)
                {
                    match.Add(index);
                    matchCount++;
                }
            }

            // Maps outer position i to the matched inner index. For example, if inputs 0–4 are
            // read and only 1 and 3 match, outer 0 maps to 1 and outer 1 maps to 3.
            for (int i = 0; i < match.Count; i++)
            {
                m_FilterIndex.Add(i, match[i]);
            }
        }

        #region XML IO

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

            // DataInspectionOptions is written ahead of the base content, and ReadXml reads it in
            // the same order.
            helper.WriteEnumValue("DataInspectionOptions", DataInspectionOptions);

            helper.WriteBaseClass(base.WriteXml);
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

            // Passing the current value as the fallback keeps it when the stored value is absent;
            // assigning through the property invalidates the filter on change.
            DataInspectionOptions = helper.GetEnumValue("DataInspectionOptions", DataInspectionOptions);

            helper.ReadElements(base.ReadXml);
        }

        #endregion
    }

    public class CompleteLayerJoinedTable: JoinedDataSource
    {
        public CompleteLayerJoinedTable()
        {
            // A full outer join keeps layer rows without data and data rows without a layer
            // element.
            JoinMode = JoinMode.OuterFull;
            LeftIndexType = typeof (BriveVik.Data.Common.Indexing.LTKeyComparerIndex);
            // Both sides index their keys with the same key-comparer index type.
            RightIndexType = LeftIndexType;
            SyncInnerProperties = false;
        }

        /// <summary>
        /// Columns are never generated automatically; they are added through AddLayerKeyColumn and
        /// AddDataColumn.
        /// </summary>
        protected override bool DoAutogenerateColumns()
        {
            return false;
        }

        public object DataTable
        {
            get
            {
                // Any object can be assigned, but the getter returns null unless the right source
                // is an AggregatedTable.
                return RightInnerDataSource as AggregatedTable;
            }
            
            set
            {
                RightInnerDataSource = value;
            }
        }

        public string GroupByColumnName
        {
            get
            {
                // The group-by column of the data table is the right join key.
                return RightKeyColumnName;
            }

            set
            {
                RightKeyColumnName = value;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1059:MembersShouldNotExposeCertainConcreteTypes")]
        public GeographicLayer Layer
        {
            get
            {
                return LeftInnerDataSource as GeographicLayer;
            }

            set
            {
                LeftInnerDataSource = value;

                IDataSource ttProvider = value != null ? value.ToDataSource() : null;

                // The left key is "Key" only when the layer's data source has such a column;
                // otherwise the left key is cleared.
                if (ttProvider != null && ttProvider.Columns.Contains("Key"))
                {
                    LeftKeyColumnName = "Key";
                }
                else
                {
                    LeftKeyColumnName = null;
                }
            }
        }
            
        /// <summary>
        /// Precondition: GroupByColumnName must be set, because the layer's key column takes that
        /// name so the joined key column looks like the data table's key.
        /// </summary>
        public JoinedColumn AddLayerKeyColumn()
        {
            if (null == GroupByColumnName)
            {
                throw new InvalidOperationException("GroupByColumnName == null");
            }

            var cBase = LeftInnerDataSource.ToDataSource().Columns[LeftKeyColumnName];
            
            JoinedColumn layerKeyColumn = new JoinedColumn(cBase, JoinedColumnSource.Left);
            
            layerKeyColumn.HasSettings = true;
            layerKeyColumn.HasIdentity = true;

            layerKeyColumn.Name = GroupByColumnName;

            Columns.Add(layerKeyColumn);
            
            // The caption comes from the innermost column, set once the column has been added to
            // Columns.
            layerKeyColumn.Caption = layerKeyColumn.InnerMostColumnCaption;

            return layerKeyColumn;
        }


        /// <summary>
        /// Wraps a column of the data table (right side) as a joined column with settings and
        /// identity.
        /// </summary>
        public JoinedColumn AddDataColumn(Column cBase)
        {
            var c = new JoinedColumn(cBase, JoinedColumnSource.Right);
            
            c.HasSettings = true;
            c.HasIdentity = true;
            
            Columns.Add(c);
            
            // Starting from the base name, picks a name unique within Columns, so a data column
            // whose name clashes with an existing one, such as the layer key column, is renamed.
            UniqueColumnNaming.SelectUniqueName(c, cBase.Name, Columns);
            
            c.Caption = c.InnerMostColumnCaption;
            
            return c;
        }
    }

    public class MapBoundGeocodableTable : DataSource
    {
        private Recordbased.Geocoder.IGeocoderComponent m_geocoder;
        /// <summary>
        /// Set when an item changes during a batch update or while filtering is impossible;
        /// OnCommitDataBatchUpdate consumes it.
        /// </summary>
        private bool m_bPendingInvalidateFilter;
        private GeographicArea m_ga;

        /// <summary>
        /// Fields the geocoder reads positions from; only changes to these columns invalidate the
        /// filter in OnInnerListChanged.
        /// </summary>
        private List<string> m_sourceFieldNames = new List<string>();

        private DataInspectionOps m_diOps = DataInspectionOps.Matched;

        public MapBoundGeocodableTable()
        {
            // Unlike AggregatedTableWithLayerMatch, the filter index is enabled unconditionally
            // here.
            m_FilterIndex.Enabled = true;
            SyncInnerProperties = true;
        }

        public override void Dispose()
        {
            // Both the map and the geocoder are unhooked so neither keeps delivering events to
            // this table.
            if (m_ga != null)
            {
                m_ga.Changed -= m_ga_Changed;
                m_ga = null;
            }

            if (m_geocoder != null)
            {
                m_geocoder.ReadyStateChanged -= m_geocoder_ReadyStateChanged;
                m_geocoder.Changed -= m_geocoder_Changed;
            }

            m_geocoder = null;

            base.Dispose();
        }

        /// <summary>
        /// Row index in the underlying table of a row of this (filtered) table.
        /// </summary>
        public int GetOriginalIndex(int selectedIndex)
        {
            return GetInnerIndex(selectedIndex);
        }

        /// <summary>
        /// Row index in this (filtered) table of a row of the underlying table; negative when the
        /// row is filtered out.
        /// </summary>
        public int GetSelectedIndex(int originalIndex)
        {
            return GetOuterIndex(originalIndex);
        }

        public Recordbased.Geocoder.IGeocoderComponent Geocoder
        {
            get
            {
                return m_geocoder;
            }

            set
            {
                if (object.Equals(m_geocoder, value))
                    return;

                if (m_geocoder != null)
                {
                    m_geocoder.ReadyStateChanged -= m_geocoder_ReadyStateChanged;
                    m_geocoder.Changed -= m_geocoder_Changed;
                }

                // CanFilter is sampled before the assignment. The table resets when the new
                // geocoder can filter, or when the ability to filter was lost.
                bool couldFilter = CanFilter;

                m_geocoder = value;
                // Refreshed before any Reset, so the filter and change tracking use the new
                // geocoder's source fields.
                UpdateSourceFieldNames();

                if (CanFilter || couldFilter)
                    Reset();

                if (m_geocoder != null)
                {
                    m_geocoder.Changed += m_geocoder_Changed;
                    m_geocoder.ReadyStateChanged += m_geocoder_ReadyStateChanged;
                }
            }
        }

        private void m_geocoder_ReadyStateChanged(object sender, EventArgs e)
        {
            // Source fields may differ once the geocoder becomes ready, so the list is refreshed
            // before resetting.
            UpdateSourceFieldNames();

            if (CanFilter)
                Reset();
        }

        private void m_geocoder_Changed(object sender, LTComponentChangedEventArgs e)
        {
            UpdateSourceFieldNames();

            if (CanFilter)
                Reset();
        }

        private void UpdateSourceFieldNames()
        {
            m_sourceFieldNames.Clear();

            // A geocoder that does not expose IGeocoderSourceInfos leaves the list empty, so
            // column-wide changes never invalidate the filter.
            Recordbased.Geocoder.IGeocoderSourceInfos siProvider = m_geocoder as Recordbased.Geocoder.IGeocoderSourceInfos;
            
            if (siProvider != null)
            {
                m_sourceFieldNames.AddRange(siProvider.GetSourceFieldNames());
            }
        }

        protected override void OnAfterItemChanged(object sender, ExtendedListChangedEventArgs e)
        {
            base.OnAfterItemChanged(sender, e);

            // Resets at once only outside a batch update and when filtering is possible; otherwise
            // the invalidation is deferred to the next batch commit.
            if (!DataBatchUpdateRunning && CanFilter)
            {
                Reset();
            }
            else
            {
                m_bPendingInvalidateFilter = true;
            }
        }

        protected override void OnCommitDataBatchUpdate()
        {
            base.OnCommitDataBatchUpdate();

            // The deferred invalidation marks the filter stale instead of resetting immediately.
            if (m_bPendingInvalidateFilter)
            {
                m_bPendingInvalidateFilter = false;
                InvalidateFilter();
            }
        }

        /// <summary>
        /// Unlike the AggregatedTableWithLayerMatch version, a change triggers Reset, and only when
        /// filtering is possible.
        /// </summary>
        public DataInspectionOps DataInspectionOptions
        {
            get
            {
                return m_diOps;
            }
            set
            {
                if (m_diOps == value)
                    return;

                m_diOps = value;

                if (CanFilter)
                {
                    Reset();
                }
            }
        }

        public GeographicArea Map { 
            get
            {
                return m_ga;
            } 

            set
            {
                if (object.Equals(m_ga, value))
                    return;

                if (m_ga != null)
                {
                    m_ga.Changed -= m_ga_Changed;
                }

                // A map swap resets when CanFilter changes, or in VisibleMatched mode when
                // filtering is possible, because the mask comes from the map.
                bool couldFilter = CanFilter;

                m_ga = value;

                if (CanFilter != couldFilter || (CanFilter && DataInspectionOptions == DataInspectionOps.VisibleMatched))
                    Reset();

                if (m_ga != null)
                {
                    m_ga.Changed += m_ga_Changed;
                }
            }
        }

        private void m_ga_Changed(object sender, LTComponentChangedEventArgs e)
        {
            // Only a map mask change matters, and only in VisibleMatched mode, since other modes
            // never consult the mask.
            if (e.GetChangedProperty() != "Mask")
                return;

            if (DataInspectionOptions != DataInspectionOps.VisibleMatched)
                return;

            if (CanFilter)
            {
                Reset();
            }
        }

        private bool CanFilter
        {
            get
            {
                // Needs a ready geocoder and an inner data source; there is no dependency on a
                // map.
                return m_geocoder != null && m_geocoder.Ready && InnerDataSource != null;
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        protected override void OnFilter()
        {
            // When filtering is impossible, this returns before clearing, so m_FilterIndex keeps
            // its previous content.
            if (!CanFilter)
            {
                return;
            }

            m_FilterIndex.Capacity = 0;
            
            int startTime = Environment.TickCount;
            int inputCount = m_FilterIndexChain.GetNextCount();
             
            int index;
            object innerRow;

            int matchCount = 0;

            List<int> match = new List<int>(inputCount);

            // Mask precedence: the map's mask, replaced by the layer mask of a MapObjectGeocoder
            // that has a layer. With neither, the mask stays null.
            IMask mask = null;
            
            if (Map != null)
            {
                mask = Map.Mask;
            }
            
            if (m_geocoder is Recordbased.Geocoder.MapObjectGeocoder)
            {
                Recordbased.Geocoder.MapObjectGeocoder mGeocoder = (Recordbased.Geocoder.MapObjectGeocoder)m_geocoder;

                if (mGeocoder.Layer != null)
                {
                    mask = mGeocoder.Layer.Mask;
                }
            }
            
            for (int i = 0; i < inputCount; i++)
            {
                index = m_FilterIndexChain.GetNextIndex(i);
                
                // The inner row is a DataSourceRow wrapper; the geocoder is given the row it
                // wraps.
                innerRow = ((DataSourceRow)GetInnerRow(index, -1)).InnerRow;

                IGeoCoordinate position = m_geocoder.GetPosition(InnerTypedList, innerRow);

                // Rows with invalid positions are dropped in every mode.
                if (position.IsValid())
                {
                    bool match2 = true;

                    // Containment is tested only in VisibleMatched mode with a mask; without a
                    // mask, every valid position passes.
                    if (DataInspectionOptions == DataInspectionOps.VisibleMatched && mask != null)
                    {
                        // The position is projected into the mask's projection settings before the
                        // containment test.
                        match2 = BriveVik.Maps.Providers.Masks.MaskGeometryOps.Contains(mask, position.ToPoint(mask.ProjectionSettings));
                    }

                    if (match2)
                    {
                        match.Add(index);
                        matchCount++;
                    }
                }
            }

            for (int i = 0; i < match.Count; i++)
            {
                m_FilterIndex.Add(i, match[i]);
            }

            // The cached row count is reset after the index is rebuilt.
            ResetLastCount();
        }

        protected override void OnInnerListChanged(object sender, ListChangedEventArgs e)
        {
            base.OnInnerListChanged(sender, e);

            // An ItemChanged with a negative NewIndex and a property descriptor is handled as a
            // change to a whole column rather than to one row.
            if (
                e.ListChangedType == ListChangedType.ItemChanged &&
                e.NewIndex < 0)
            {
                PropertyDescriptor pd = e.PropertyDescriptor;

                if (pd != null)
                {
                    // Only columns the geocoder reads from can move positions, so only those
                    // invalidate the filter.
                    if (m_sourceFieldNames.Contains(pd.Name))
                    {
                        ResetLastCount();
                        InvalidateFilter();
                    }
                }
            }
        }

        /// <summary>
        /// Must be paired with AfterModifyColumnDefs, which re-enables events and resets once.
        /// </summary>
        public void BeforeModifyColumnDefs()
        {
            InternalDisableEvents();
        }

        public void AfterModifyColumnDefs()
        {
            InternalEnableEvents();
            Reset();
        }
    }
}
