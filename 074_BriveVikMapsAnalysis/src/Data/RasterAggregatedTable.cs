using System;
using BriveVik.Common;
using System.Collections.Generic;
using BriveVik.Common.TypeConverter;
using BriveVik.Data.Common;
using BriveVik.Data;
using BriveVik.Common.ComponentModel;
using System.Runtime.CompilerServices;
using BriveVik.Maps.Analysis.Recordbased;
using System.ComponentModel;
using BriveVik.Data.Aggregation;
using System.Collections;
using BriveVik.Common.TypeEditors;
using Rasterizer = BriveVik.Maps.Analysis.Common.Rasterizer;
using RasterLocation = BriveVik.Maps.Analysis.Common.Rasterizer.RasterLocation;
using Color = BriveVik.Drawing.Color;
using Brush = BriveVik.Drawing.Brush;
using Point = BriveVik.Drawing.PointF;
using BriveVik.Classify;
using BriveVik.Common.Xml;
using System.Drawing;

namespace BriveVik.Maps.Analysis.Data
{
    /// <summary>
    /// Aggregierte Tabelle für die Rasterauswertung. Einträge die in den gleichen Rasterzellen liegen werden parallel aggregiert.
    /// </summary>
    public class RasterAggregatedTable : DataSourceBase, IAnalysisProperty
    {
        /// <summary>
        /// Spaltenzuordnung.
        /// </summary>
        public enum RasterColumns: int
        {
            /// <summary>
            /// Der Schlüssel auf die Rasterzelle.
            /// </summary>
            RasterKey,
            /// <summary>
            /// Anzahl der Werte, die in dieser Zelle liegen.
            /// </summary>
            DataCount,
            /// <summary>
            /// Der Wert der per Aggregation ermittelt wurde.
            /// </summary>
            AggregatedValue,
            /// <summary>
            /// Farbe als Inverse des Aggregationsergebnisses durch eine Klassifizierung.
            /// </summary>
            Color,
        }
        /// <summary>
        /// the analysis
        /// </summary>
        Recordbased.Rasteranalyse m_analyse = null;


        /// <summary>
        /// erzeugt eine neue Instanz
        /// </summary>
        public RasterAggregatedTable()
        {
        }

        /// <summary>
        /// erzeugt eine neue Instanz
        /// </summary>
        public RasterAggregatedTable(Recordbased.Rasteranalyse ra)
        {
            Analyse = ra;
        }


        private void AddColumns()
        {
            Columns.Clear();

            // The key column holds the RasterLocation itself; its declared type is string, and the
            // property descriptor converts non-string values with ToString.
            RasterAggregatedColumn col = new RasterAggregatedColumn(
                RasterColumns.RasterKey,
                RasterColumns.RasterKey.ToString(),
                ResultTables.ResultTables_Resources.Key,
                typeof(string));
            Columns.Add(col);

            // The result of this lookup is not used here; the value column type comes from the
            // analysis' aggregation type converter.
            IAggregationMode am = AggregationModeProvider.GetAggregationModeObject(
                Rasteranalyse.RasteranalyseImplementation.AggregationMode);

            // Columns are added in the order key, value, count, colour, so Columns[1] is always
            // the aggregated value column that InitWertColumn retypes.
            col = new RasterAggregatedColumn(
                RasterColumns.AggregatedValue,
                RasterColumns.AggregatedValue.ToString(),
                ResultTables.ResultTables_Resources.Value,
                ((IFormatSetting)Rasteranalyse.AggregationTypeConverter).DefaultType);
            col.TypeConverter = Rasteranalyse.AggregationTypeConverter;
            Columns.Add(col);

            col = new RasterAggregatedColumn(
                RasterColumns.DataCount,
                RasterColumns.DataCount.ToString(),
                ResultTables.ResultTables_Resources.Count,
                typeof(double));
            // The count is declared as double although GetData returns an int; the property
            // descriptor widens it.
            col.TypeConverter = (System.ComponentModel.TypeConverter)FormatSettingsProvider.Current.GetDefaultFormatSetting(typeof(double));
            Columns.Add(col);

            col = new RasterAggregatedColumn(
                RasterColumns.Color,
                RasterColumns.Color.ToString(),
                ResultTables.ResultTables_Resources.Color,
                typeof(Brush));
            col.TypeConverter = new BrushRGBTypeConverter();
            col.TypeEditor = typeof(BrushEditor);
            Columns.Add(col);
        }

        /// <summary>
        /// the _ inner data source
        /// </summary>
        public override IEnumerable<object> InnerDataSources
        {
            get
            {
                yield break;
            }
        }
        /// <summary>
        /// the analyse
        /// </summary>
        public IAnalysis Analyse
        {
            get
            {
                return m_analyse;
            }
            set
            {
                // Unhooks the old analysis first so that a replaced analysis no longer invalidates
                // this table.
                if (m_analyse != null)
                {
                    m_analyse.Changed -= new LTComponentChangedEventHandler(Analyse_Changed);
                    m_analyse.ChangedWhileEditing -= Analyse_Changed;
                }
                m_analyse = (Recordbased.Rasteranalyse)value;
                if (m_analyse != null)
                {
                    m_analyse.Changed += new LTComponentChangedEventHandler(Analyse_Changed);
                    m_analyse.ChangedWhileEditing += Analyse_Changed;
                }
                // Any change of analysis drops the cached cell grouping; it is rebuilt lazily on
                // the next Count or IndexToKey access.
                InvalidateRasterLocToData();
                FireResetList();
            }
        }
     

        /// <summary>
        /// the rasteranalyse
        /// </summary>
        public Rasteranalyse Rasteranalyse
        {
            get
            {
                return (Rasteranalyse)Analyse;
            }
        }

        /// <summary>
        /// Turns a change of the data column names into a data-changed event so the value column
        /// and cache are rebuilt the same way.
        /// </summary>
        void DataColumnNames_ItemChanged(object sender, int nItem)
        {
            LTComponentChangedEventArgs e = new AnalysisEventArgs(AnalysisChangeType.DataChanged, ChangeCategory.Data);
            Analyse_Changed(sender, e);
        }

        private void Analyse_Changed(object sender, LTComponentChangedEventArgs e)
        {
            // Only data changes of type DataChanged matter; display or classification changes
            // leave the grouping as it is.
            if ((e.Category & ChangeCategory.Data) != ChangeCategory.Data)
                return;
            AnalysisEventArgs evt = e as AnalysisEventArgs;
            if (evt == null || (evt.ChangeType & AnalysisChangeType.DataChanged) != AnalysisChangeType.DataChanged)
                return;
            // Re-entry guard: rebuilding can raise further change events, which are ignored while
            // the counter is above zero.
            if (m_nPreventAnalyse_ChangedRec > 0)
                return;
            m_nPreventAnalyse_ChangedRec++;
            try
            {
                InitWertColumn();
                InvalidateRasterLocToData();
                FireResetList();
            }
            finally
            {
                m_nPreventAnalyse_ChangedRec--;
            }
        }



        int m_nPreventAnalyse_ChangedRec = 0;
        /// <summary>
        /// Gets the type of the wert result.
        /// </summary>
        public Type WertResultType
        {
            get
            {
                // Each precondition throws with its own numbered message so the failing setup step
                // can be told apart.
                if (Rasteranalyse == null)
                    throw new InvalidOperationException("265427872436: Analyse == null");
                if (Rasteranalyse.RasteranalyseImplementation == null)
                    throw new InvalidOperationException("265427872437: Analyse.RasteranalyseImplementation == null");
                if (Rasteranalyse.Table == null)
                    throw new InvalidOperationException("265427872438: Analyse.RasteranalyseImplementation == null");
                if (Rasteranalyse.DataColumnNames == null || ((Rasteranalyse)Rasteranalyse).DataColumnNames.Count < 1)
                    throw new InvalidOperationException("265427872439: Analyse.DataColumnNames == null oder leer");
                IAggregationMode am = AggregationModeProvider.GetAggregationModeObject(Rasteranalyse.RasteranalyseImplementation.AggregationMode);
                // Only the first data column name is used; further names do not influence the
                // result type.
                Column col = Rasteranalyse.Table.Columns[((Rasteranalyse)Rasteranalyse).DataColumnNames[0]];
                if (col == null)
                    throw new InvalidOperationException(
                        string.Format("265427872435: Analyse.Table: Spalte {0} nicht gefunden.", ((Rasteranalyse)Rasteranalyse).DataColumnNames[0]));
                Type t = col.DataType;
                // The aggregation mode maps the source type to its result type, which may differ
                // from the column type.
                return am.ResultType(t);
            }
        }


        private void InitWertColumn()
        {
            if (Rasteranalyse?.Table == null)
                return;
            // Falls back to string when the result type cannot be determined, so the column always
            // has a type.
            Type resT = typeof(string);
            try
            {
                resT = WertResultType;
            }
            catch
            {
            }
            Column col = Columns[1];
            // Returns early when the type is unchanged so the column name is not rewritten
            // needlessly.
            if (col.DataType == resT)
                return;
            col.DataType = resT;
            // The name carries the type, e.g. a double result gives "AggregatedValue_Double".
            col.Name = String.Format("{0}_{1}", RasterColumns.AggregatedValue.ToString(), resT.Name);
        }


        private Dictionary<RasterLocation, ArrayList> m_rasterLocToData = null;
        private List<RasterLocation> m_indexToKey = null;

        private void RefillRasterLocToData()
        {
            // The dictionary is created before the null check so that Count sees an empty table,
            // not a rebuild on every access, when no analysis is set.
            m_rasterLocToData = new Dictionary<RasterLocation, ArrayList>();
            if (Analyse == null)
                return;
            IDataSource ds = Rasteranalyse.GeoReferencableSelectedTable;
            Rasterizer rasterizer = Rasteranalyse.RasteranalyseImplementation.Rasterizer;
            Column col = ds.Columns[Rasteranalyse.DataColumnNames[0]];
            // A missing data column leaves the dictionary empty and m_indexToKey null, so Count
            // returns 0.
            if (col == null)
                return;

            m_rasterLocToData.Clear();
            for (int i = 0; i < ds.Count; i++)
            {
                object hilf = col.PropertyDescriptor.GetValue(ds[i]);
                // Positions are projected with the map's projection settings when a map is set, so
                // cells match the rasterizer's grid.
                Point p = Rasteranalyse.Geocoder.GetPosition(ds, ds[i]).ToPoint(Rasteranalyse?.Map?.ProjectionSettings);

                // All records that fall into the same cell share one RasterLocation key and are
                // collected into one list.
                RasterLocation rl = rasterizer.FindCell(p);

                ArrayList al;
                if (!m_rasterLocToData.TryGetValue(rl, out al))
                    al = new ArrayList();
                al.Add(hilf);
                // Reassignment is needed only for a newly created list; for an existing one it
                // stores the same reference again.
                m_rasterLocToData[rl] = al;
            }

            // Row indexes follow the dictionary's key enumeration order, fixed once per rebuild;
            // rows are only stable until the next invalidation.
            m_indexToKey = new List<RasterLocation>();
            m_indexToKey.Capacity = m_rasterLocToData.Keys.Count;
            foreach (RasterLocation rl in m_rasterLocToData.Keys)
            {
                m_indexToKey.Add(rl);
            }
        }

        private Dictionary<RasterLocation, ArrayList> RasterLocToData
        {
            get
            {
                // Lazy rebuild; a null field means the cache was invalidated by an analysis or
                // data change.
                if (m_rasterLocToData == null)
                    RefillRasterLocToData();
                return m_rasterLocToData;
            }
        }

        /// <summary>
        /// Gets the index to key.
        /// </summary>
        private List<RasterLocation> IndexToKey
        {
            get
            {
                if (m_indexToKey == null)
                    RefillRasterLocToData();
                return m_indexToKey;
            }
        }

        private void InvalidateRasterLocToData()
        {
            m_rasterLocToData = null;
            m_indexToKey = null;
        }


        /// <summary>
        /// the count
        /// </summary>
        public override int Count
        {
            get
            {
                // Reading IndexToKey here triggers the rebuild, so Count must be read before
                // GetData, which uses the fields directly.
                List<RasterLocation> list = IndexToKey;
                if (list == null)
                    return 0;
                return list.Count;
            }
        }

        /// <summary>
        /// 
        /// Gets the specified data.
        /// 
        /// </summary>
        /// <param name="r">r.</param>
        /// <param name="c">The c.</param>
        public object GetData(int r, RasterColumns c)
        {
            // Uses the cached fields without rebuilding; r must be within 0 to Count - 1 of the
            // current cache.
            RasterLocation rl = m_indexToKey[r];
            switch (c)
            {
                case RasterColumns.RasterKey:
                    return rl;

                case RasterColumns.DataCount:
                    return m_rasterLocToData[rl].Count;

                case RasterColumns.AggregatedValue:
                    IAggregationMode am = AggregationModeProvider.GetAggregationModeObject(Rasteranalyse.RasteranalyseImplementation.AggregationMode);
                    // The aggregate is recomputed on every read; nothing is cached per cell.
                    return am.Calc(m_rasterLocToData[rl].ToArray());
                case RasterColumns.Color:
                    am = AggregationModeProvider.GetAggregationModeObject(Rasteranalyse.RasteranalyseImplementation.AggregationMode);
                    object calcedVal = am.Calc(m_rasterLocToData[rl].ToArray());
                    // The colour comes from classification 0 applied to the same aggregate that
                    // the value column shows.
                    Werteklasse wc = Rasteranalyse.AnalysisImplementation.GetKlassifizierung(0).Analyse(calcedVal);
                    return wc.farbe;
                default:
                    return null;
            }
        }

        /// <summary>
        /// the dispose
        /// </summary>
        public override void Dispose()
        {
            // Setting Analyse to null unsubscribes from the analysis events before the base
            // disposes.
            Analyse = null;
            base.Dispose();
        }


        /// <summary>
        /// the _ inner list row added
        /// </summary>
        protected override void OnInnerListRowAdded(object sender, int internalListIndex, int innerListIndex)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Requeries the inner list.
        /// </summary>
        protected override void RequeryInnerList() { }

        /// <summary>
        /// Autoes the generate columns.
        /// 
        /// </summary>
        /// <param name="innerDataSource">The _ inner data source.</param>
        public override void AutoGenerateColumns(object innerDataSource)
        {
            AddColumns();
        }

        /// <summary>
        /// Autoes the generate columns.
        /// 
        /// </summary>
        public override void AutoGenerateColumns()
        {
            AddColumns();
        }

        /// <summary>
        /// Synchronizes the inner data source settings.
        /// 
        /// </summary>
        protected override void SyncInnerDataSourceSettings()
        {
            
        }

        /// <summary>
        /// a value indicating whether Id Inner List
        /// </summary>
        protected override bool IsInvalidInnerList
        {
            get
            {
                // Without an analysis the table has no rows to offer.
                return Analyse == null;
            }
        }

        /// <summary>
        /// the create row
        /// </summary>
        protected override object CreateRow(int internalRowIndex)
        {
            return new RasterAggregatedTableRow(this, internalRowIndex);
        }

        /// <summary>
        /// Gets the inner row.
        /// </summary>
        /// <param name="internalRowIndex">Index of the _ row.</param>
        /// <param name="outerRowIndex">Index of the outer row.</param>
        protected override object GetInnerRow(int internalRowIndex, int outerRowIndex)
        {
            RasterAggregatedTableRow row = (RasterAggregatedTableRow)base.GetInnerRow(internalRowIndex, outerRowIndex);
            // Rows are cached by the base; the outer index is refreshed on every fetch because
            // GetData addresses cells by RowIndex.
            if (row != null)
                row.SetRowIndex(outerRowIndex);
            return row;
        }

        /// <summary>
        /// the _ internal count
        /// </summary>
        protected internal override int InternalCount
        {
            get
            {
                return Count;
            }
        }

        /// <summary>
        /// the _ internal row
        /// </summary>
        protected internal override object InternalRow(int index)
        {
            return Rows[index];
        }

        /// <summary>
        /// the _ internal property descriptors
        /// </summary>
        protected internal override PropertyDescriptorCollection InternalPropertyDescriptors
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Rows the index from row.
        /// </summary>
        /// <param name="outerRow">The outer row.</param>
        protected internal override int RowIndexFromRow(object outerRow)
        {
            if (outerRow is RasterAggregatedTableRow)
                return ((RasterAggregatedTableRow)outerRow).RowIndex;
            return -1;
        }

        /// <summary>
        /// Rows the from row.
        /// </summary>
        /// <param name="outerRow">The outer row.</param>
        protected internal override object InternalRowFromRow(object outerRow)
        {
            return outerRow;
        }

        /// <summary>
        /// Rows the index from row.
        /// </summary>
        /// <param name="outerRow">The outer row.</param>
        protected internal override int InternalRowIndexFromRow(object outerRow)
        {
            if (outerRow is RasterAggregatedTableRow)
                return ((RasterAggregatedTableRow)outerRow).InternalRowIndex;
            return -1;
        }

        /// <summary>
        /// Determines whether [contains row] [the specified outer row].
        /// </summary>
        /// <param name="outerRow">The outer row.</param>
        /// <returns><c>true</c> if [contains row] [the specified outer row]; otherwise, <c>false</c>.</returns>
        protected internal override bool ContainsRow(object outerRow)
        {
            // Assumes the passed row is a RasterAggregatedTableRow; other objects throw an invalid
            // cast.
            return InternalRows[((RasterAggregatedTableRow)outerRow).InternalRowIndex] == outerRow;
        }

        /// <summary>
        /// the _ internal begin init
        /// </summary>
        protected internal override void InternalBeginInit() { m_nInitializing++; }
        /// <summary>
        /// the _ internal end init
        /// </summary>
        protected internal override void InternalEndInit() { m_nInitializing--; }
        /// <summary>
        /// a value indicating whether Initializing
        /// </summary>
        public bool Initializing { get { return m_nInitializing > 0; } }
        private int m_nInitializing = 0;

        /// <summary>
        /// a value indicating whether New
        /// </summary>
        public override bool AllowNew
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// a value indicating whether Allow Edit
        /// </summary>
        public override bool AllowEdit
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// a value indicating whether Remove
        /// </summary>
        public override bool AllowRemove
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// the _ internal add new inner row
        /// </summary>
        protected override object InternalAddNewInnerRow()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// the _ internal end new
        /// </summary>
        protected override void InternalEndNew()
        {
        }

        /// <summary>
        /// the _ internal cancel new
        /// </summary>
        protected override void InternalCancelNew()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// a value indicating whether Primary Key
        /// </summary>
        public override string[] PrimaryKey
        {
            get
            {
                // The key column is the only primary key and cannot be changed.
                return new string[] { RasterColumns.RasterKey.ToString() };
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Called when [inner list changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.ListChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnInnerListChanged(object sender, ListChangedEventArgs e)
        {
        }

        /// <summary>
        /// Called when [inner list extended changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="BriveVik.Data.Common.ExtendedListChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnInnerListExtendedChanged(object sender, ExtendedListChangedEventArgs e)
        {
        }


        /// <summary>
        /// the _ internal begin data batch update
        /// </summary>
        protected override void InternalBeginDataBatchUpdate()
        {
        }

        /// <summary>
        /// the _ internal end data batch update
        /// </summary>
        protected override void InternalEndDataBatchUpdate()
        {
        }

        /// <summary>
        /// the _ internal remove at
        /// </summary>
        protected override void InternalRemoveAt(int outerIndex)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// the _ internal commit remove
        /// </summary>
        protected override void InternalCommitRemove()
        {
            throw new NotSupportedException();
        }



        /// <summary>
        /// a value indicating whether Identity
        /// </summary>
        protected internal override bool HasIdentity
        {
            get { return true; }
        }

        /// <summary>
        /// a value indicating whether Root Identity
        /// </summary>
        public override bool IsRootIdentity
        {
            get { return true; }
        }

        /// <summary>
        /// the row type
        /// </summary>
        public override Type RowType
        {
            get
            {
                return typeof(RasterAggregatedTableRow);
            }
        }

        /// <summary>
        /// row
        /// </summary>
        public class RasterAggregatedTableRow : DataSourceRowBase
        {
            internal RasterAggregatedTableRow(RasterAggregatedTable ds, int internalRowIndex)
                : base(ds, internalRowIndex)
            {
                RowIndex = internalRowIndex;
            }

            internal void SetRowIndex(int index)
            {
                RowIndex = index;
            }
        }

        /// <summary>
        /// column
        /// </summary>
        public class RasterAggregatedColumn : BriveVik.Data.Common.Columns.CalculatedColumn
        {
            /// <summary>
            /// erzeugt eine neue Instanz
            /// </summary>
            public RasterAggregatedColumn()
                : base(null, null, typeof(string))
            {
                Init();
            }

            /// <summary>
            /// erzeugt eine neue Instanz
            /// </summary>
            public RasterAggregatedColumn(RasterColumns rc, string name, string caption, Type dataType)
                : base(name, caption, dataType)
            {
                m_rc = rc;
                Init();
            }

            void Init()
            {
                HasSettings = true;
                HasIdentity = true;
            }

            RasterColumns m_rc;
            /// <summary>
            /// the create calculated column property descriptor
            /// </summary>
            protected override CalculatedColumnPropertyDescriptor CreateCalculatedColumnPropertyDescriptor()
            {
                return new RasterAggregatedPropertyDescriptor(this, DataType);
            }
            /// <summary>
            /// Gets the type of the column.
            /// </summary>
            /// <value>The type of the column.</value>
            public RasterColumns ColumnType
            {
                get { return m_rc; }
            }

            /// <summary>
            /// column
            /// </summary>
            /// <param name="reader">The reader.</param>
            public override void ReadXml(System.Xml.XmlReader reader)
            {
                LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

                // Keeps the current column type when the attribute is missing.
                m_rc = helper.GetAttribute<RasterColumns>("ColumnType", m_rc);

                helper.ReadElements(new XmlReaderDelegate(base.ReadXml));
            }
            /// <summary>
            /// column
            /// </summary>
            /// <param name="writer">The writer.</param>
            public override void WriteXml(System.Xml.XmlWriter writer)
            {
                LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

                // The column type is written as an attribute before the base content so ReadXml
                // can read it before the child elements.
                helper.WriteAttributeString("ColumnType", m_rc);
                helper.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
            }
        }

        /// <summary>
        /// Infrastruktur-Klasse fuer den RasterAggregatedTable
        /// </summary>
        public class RasterAggregatedPropertyDescriptor : BriveVik.Data.Common.Columns.CalculatedColumn.CalculatedColumnPropertyDescriptor
        {
            /// <summary>
            /// Erzeugt eine neue Instanz.
            /// </summary>
            /// <param name="c">Spalte.</param>
            /// <param name="t">Datentyp der Spalte.</param>
            public RasterAggregatedPropertyDescriptor(BriveVik.Data.Common.Columns.CalculatedColumn c, Type t) : base(c, t) { }

            /// <summary>
            /// Gibt den berechneten Wert zurück.
            /// </summary>
            protected override object GetCalculatedValue(object row)
            {
                RasterAggregatedTable rat = (RasterAggregatedTable)Column.DataSource;
                RasterAggregatedColumn rac = (RasterAggregatedColumn)Column;
                DataSourceRowBase rasterAggrTableRow = (DataSourceRowBase)row;
                object val = rat.GetData(rasterAggrTableRow.RowIndex, rac.ColumnType);
                // Turns the int cell count into a double to match the column's declared type.
                if (val is int && PropertyType == typeof(double))
                    val = (double)((int)val);
                // String-typed columns, such as the key column, get the ToString form of the
                // value.
                if (val != null && !(val is string) && PropertyType == typeof(string))
                    val = val.ToString();
                return val;
            }
            /// <summary>
            /// Setzen des Wertes.
            /// </summary>
            protected override void SetCalculatedValue(object row, object value)
            {
                throw new System.NotSupportedException();
            }
        }
    }
}
