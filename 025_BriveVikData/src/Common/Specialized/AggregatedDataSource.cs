/*
 * Presents the rows of another data source grouped by the values of its Group-mode aggregated
 * columns. A SimpleIndexBase is filled on demand through its CreateIndex event: for each inner
 * row, a key is built by joining the group column values with ';', and the row's position is
 * stored under that key. The distinct keys are then kept in a list. An extra index chain entry,
 * appended at the end of the inherited chain, reports the index's count as the row count, so the
 * view shows one row per index entry. Inner list changes, additions and removals mark the index
 * dirty or invalidate it, so it is rebuilt when next needed. Static helpers choose the type
 * converter and editor for an aggregated column from its aggregation mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Data.Aggregation;
using BriveVik.Data.Common.Indexing;
using BriveVik.Services;

namespace BriveVik.Data.Common.Specialized
{
    /// <summary>
    /// Provides an aggregated view on top of another data source. Values can be aggregated using various methods (sum, average, stdev, variance, etc)
    /// </summary>
    public class AggregatedDataSource : DataSource
    {


        /// <summary>
        /// Grouping index that maps each key built in m_AggregateIndex_CreateIndex to the inner row
        /// positions sharing it. It is rebuilt whenever it is invalidated.
        /// </summary>
        protected SimpleIndexBase m_AggregateIndex = null;
        
        /// <summary>
        /// Chain entry that Init appends after the last entry of the inherited index chain; it maps
        /// outer rows one-to-one onto index entries.
        /// </summary>
        protected AggregateIndexChainEntry m_AggregatedIndexChainEntry = null;

        /// <summary>
        /// While the index is being built, this list receives one key per inner row. Afterwards it
        /// is replaced by the distinct keys in the index's enumeration order, so InternalRemoveAt
        /// can look up a view position by list position.
        /// </summary>
        protected List<string> m_AggregateIndexKeys = null;

        /// <summary>
        /// Hides the base CreateColumn. The column generator calls it with GroupByMode.Group for
        /// every source column.
        /// </summary>
        public new virtual AggregatedColumn CreateColumn(Column cInner, GroupByMode gm)
        {
            return new AggregatedColumn(cInner, gm);
        }

        /// <inheritdoc/>
        public AggregatedDataSource() : base()
        {
            Init();
        }

        /// <summary>
        /// Creates an AggregatedDataSource from a propable other IDataSource
        /// </summary>
        /// <param name="innerDataSource">The underlying data source</param>
        /// <param name="autogenerateColumns">Whether columns should automatically be generated after creation (work In Progress)</param>
        public AggregatedDataSource(object innerDataSource, bool autogenerateColumns) : base(innerDataSource, false)
        {
            // Init runs first so the grouping index and chain entry exist before any columns are
            // generated and added.
            Init();
            if (autogenerateColumns)
            {
                AutoGenerateColumns();
            }
        }

        /// <summary>
        /// Editing and syncing of inner properties start switched off. The inherited reverse index
        /// is disabled because view rows are groups, not single inner rows.
        /// </summary>
        private void Init()
        {
            this.SyncInnerProperties = false;
            this.m_AllowEdit = false;

            m_ReverseIndex2.Enabled = false;

            m_AggregateIndex = new SimpleIndexBase("__AggregateIndex");
            // Subscribing here makes the index fill itself through m_AggregateIndex_CreateIndex
            // whenever it must be created.
            m_AggregateIndex.CreateIndex += m_AggregateIndex_CreateIndex;

            m_AggregateIndexKeys = new List<string>();

            m_AggregatedIndexChainEntry = new AggregateIndexChainEntry(this);
            // Walks to the tail of the chain and links the aggregate entry there. If m_IndexChain
            // is null, nothing is appended.
            DataSourceBase.IndexChainEntry idx = m_IndexChain;
            while (idx != null)
            {
                if (idx.Next == null)
                {
                    idx.Next = m_AggregatedIndexChainEntry;
                    break;

                }
                idx = idx.Next;
            }
        }

        /// <summary>
        /// The initializer value is overridden by Init. Later, SyncInnerDataSourceSettings copies
        /// the inner list's AllowEdit.
        /// </summary>
        private bool m_AllowEdit = true;


        /// <inheritdoc/>
        protected override void SyncInnerDataSourceSettings()
        {
            // Reset first, so the source stays non-editable when there is no inner data source.
            m_AllowEdit = false;

            base.SyncInnerDataSourceSettings();

            IDataSource ds = this.InnerListAsDataSource;
            if (ds == null) return;

            // The cast requires the inner data source to implement IBindingList; otherwise an
            // InvalidCastException is thrown.
            m_AllowEdit = ((IBindingList)ds).AllowEdit;
        }

        /// <inheritdoc/>
        public override bool AllowEdit =>
            m_AllowEdit;

        /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        /// <value>The data source.</value>
        public object DataSource
        {
            get => this.InnerDataSource;

            set
            {
                // Assigning the same object again is skipped, so InnerDataSource's setter only
                // runs on a real change.
                if (this.InnerDataSource == value)
                    return;

                this.InnerDataSource = value;
            }

        }

        /// <summary>
        /// Gets a value indicating whether this instance is dirty.
        /// </summary>
        /// <value><c>true</c> if this instance is dirty; otherwise, <c>false</c>.</value>
        protected override bool IsDirty
        {
            // The view counts as dirty when either the base state or the grouping index is dirty.
            get => base.IsDirty || m_AggregateIndex.IsDirty;
        }

        /// <summary>
        /// Gets the key properties.
        /// </summary>
        /// <value>The key properties.</value>
        public override string[] PrimaryKey { get => new string[0]; set { } }

        /// <inheritdoc />
        protected override void InvalidateInnerRows(bool bInvalidateReverseIndex)
        {
            base.InvalidateInnerRows(bInvalidateReverseIndex);
        }

        protected override void OnInnerListItemAdded(object sender, ListChangedEventArgs e)
        {
            // An added inner item can join an existing group or start a new one, so the whole view
            // is invalidated instead of inserting a row.
            this.Invalidate();
        }

        protected override void OnAfterItemAdded(object sender, ExtendedListChangedEventArgs e)
        {
            base.OnAfterItemAdded(sender, e);

            // Consumers get a reset notification only outside a batch update.
            if (!BatchUpdateRunning)
                this.FireResetList();
        }

        /// <summary>
        /// Invalidates the reverse index.
        /// In this DS, this method is responsible for marking the index as dirty.
        /// The index will then be recalculated once needed.
        /// </summary>
        protected override void InvalidateReverseIndex()
        {
            if (m_AggregateIndex != null)
            {
                m_AggregateIndex.SetDirty(null);
                base.SetDirty();

                // The index is always marked dirty, but it is invalidated right away only while
                // resetting, or when no batch update and no value assignment is in progress. This
                // keeps many changes within a batch from each forcing their own invalidation.
                if (Resetting || (m_BatchUpdateRunning == 0 && m_SettingValue == 0))
                    m_AggregateIndex.Invalidate();
            }
        }

        /// <inheritdoc/>
        protected override void ReverseIndexAdd(object sender, int newIndex, int index)
        {
            // Unlike InvalidateReverseIndex, an inner row addition invalidates the index at once,
            // whatever the batch state.
            if (m_AggregateIndex != null)
            {
                m_AggregateIndex.SetDirty(null);
                m_AggregateIndex.Invalidate();
                SetDirty();
            }
        }

        /// <inheritdoc/>
        protected override void ReverseIndexRemove(object sender, int index)
        {
            if (m_AggregateIndex != null)
            {
                m_AggregateIndex.SetDirty(null);
                m_AggregateIndex.Invalidate();
                this.SetDirty();
            }
        }

        /// <inheritdoc/>
        protected override int CalcReverseIndex(object sender, int index, int defaultValue = -1)
        {
            // No per-row reverse mapping exists for grouped rows, so the caller's default (-1
            // unless given) is returned.
            return defaultValue;
        }

        protected override int ReverseIndexCount
        {
            get => base.ReverseIndexCount;
        }


        internal SimpleIndexBase AggregateIndex
        {
            get => m_AggregateIndex;
        }


        internal List<string> AggregateIndexKeys
        {
            get => m_AggregateIndexKeys;
        }


        public override ColumnGenerator GetColumnGenerator()
        {
            return new AggregatedColumnGenerator(this);
        }
        /// <summary>
        /// Wraps every column of a data source in an AggregatedColumn that groups by that column.
        /// </summary>
        protected class AggregatedColumnGenerator : ColumnGenerator
        {
            private AggregatedDataSource _DataSource;

            public AggregatedColumnGenerator(AggregatedDataSource dataSource)
            {
                _DataSource = dataSource;
            }
            public override IEnumerable<Column> Generate(object dataSource)
            {
                if (dataSource == null)
                    throw new ArgumentNullException();

                // The object is resolved to an IDataSource. Anything that is not a DataSourceBase
                // raises InvalidOperationException.
                IDataSource ds = DataSourceBase.GetDataSourceFromObject(dataSource);
                if (!(ds is DataSourceBase))
                    throw new InvalidOperationException();

                foreach (Column c in ((IColumnCollection)ds).Columns)
                {
                    yield return _DataSource.CreateColumn(c, GroupByMode.Group);
                }
            }
        }

        protected override void OnColumnAdded(object sender, EventArgs e)
        {
            // Only aggregated, calculated or hidden columns are accepted; any other Column raises
            // ArgumentOutOfRangeException.
            if (!(sender is AggregatedColumn || sender is Columns.CalculatedColumn || ((Column)sender).Hidden))
                throw new ArgumentOutOfRangeException("Column must be of type AggregatedColumn");

            base.OnColumnAdded(sender, e);
        }


        protected override void OnColumnRemoved(object sender, EventArgs e)
        {
            base.OnColumnRemoved(sender, e);
        }


        /// <summary>
        /// Fills the aggregate index from the rows of the inner list.
        /// </summary>
        private void m_AggregateIndex_CreateIndex(object sender, EventArgs e)
        {
            // With no columns or no inner list, the index stays empty, and the chain entry then
            // reports zero rows.
            if (this.Columns.Count == 0) return;
            if (this.InnerList == null) return;

            int StartTicks = Environment.TickCount;
            PerformanceMonitorAction pa = this.BeginPerformanceAction("Erstellen eines Index für Gruppierung");

            // Only Group-mode columns form the key; columns with other modes do not split groups.
            IEnumerable<AggregatedColumn> cs = from AggregatedColumn col in this.Columns.OfType<AggregatedColumn>()
                                               where col.GroupByMode == GroupByMode.Group
                                               select col;

            List<AggregatedColumn> tmp = cs.ToList();
            PropertyDescriptorCollection InnerItemProps = InnerTypedList.GetItemProperties(null);
            bool wasEmpty = m_AggregateIndex.Count == 0;
            var rowInner = 0;
            var sb = new StringBuilder();
            try
            {
                // rowInner counts enumeration positions from zero, so each stored value is an
                // inner row's position.
                foreach (object o in this.InnerList as IEnumerable)
                {
                    sb.Length = 0;
                    foreach (var col in tmp)
                    {
                        // A null value, or a column without an inner column, contributes "_null_".
                        // For example, two group columns holding "A" and null give the key
                        // "A;_null_;". A column whose property is missing contributes nothing at
                        // all, because of the continue.
                        string val = "_null_";
                        if (col.InnerColumn != null)
                        {
                            PropertyDescriptor prop = InnerItemProps[col.InnerColumnName];
                            if (prop == null) continue;

                            object value = prop.GetValue(o);
                            if (value != null)
                            {

                                // Non-primitive values with a converter use the invariant-culture
                                // string, so keys do not depend on the current culture. Primitives
                                // use ToString.
                                if (!prop.PropertyType.IsPrimitive && prop.Converter != null)
                                    val = prop.Converter.ConvertToInvariantString(value);
                                else
                                    val = value.ToString();
                            }
                        }
                        sb.Append(val);
                        sb.Append(';');
                    }
                    var s = sb.ToString();
                    // Rows with an identical key land in the same GroupingElement. The third
                    // argument is true only when the index already held entries before this build
                    // started.
                    m_AggregateIndex.Add(s, rowInner, !wasEmpty);
                    m_AggregateIndexKeys.Add(s);
                    rowInner += 1;
                }
            }
            catch (OutOfMemoryException x)
            {
                sb.Clear();
                m_AggregateIndex.Clear();
                m_AggregateIndexKeys.Clear();

                throw new OutOfMemoryException(x.Message, x);
            }

            StartTicks = Environment.TickCount;
            // Replaces the per-row keys with one key per GroupingElement, sized to the index
            // count, so list position matches view row position.
            m_AggregateIndexKeys = new List<string>(m_AggregateIndex.Count);
            foreach (GroupingElement key in m_AggregateIndex)
            {
                m_AggregateIndexKeys.Add((String)key.Key);
            }

            this.EndPerformanceAction(pa);
        }


        protected override void OnInnerListChanged(object sender, ListChangedEventArgs e)
        {
            base.OnInnerListChanged(sender, e);
        }


        protected override void OnInnerListItemChanged(object sender, ListChangedEventArgs e)
        {
            // A change in a group-by column can move the row to another group, so the view is
            // invalidated. Changes to other columns only go to the base handling.
            if (this.Columns.GetByInnerColumnName(e.PropertyDescriptor.Name) is AggregatedColumn col && col.GroupByMode == GroupByMode.Group)
            {
                this.Invalidate();
            }

            base.OnInnerListItemChanged(sender, e);

        }


        protected override void InternalRemoveAt(int removeIndex)
        {
            TraceHelper.Assert("Funktioniert der Code hier?", false);

            // *** IMPORTANT: removeIndex is index in "view"
            string key = this.AggregateIndexKeys[removeIndex];
            // The view position is turned into its group key, then into the first inner row of
            // that group, which the base removes. A null key or a group without values raises
            // InvalidOperationException.
            if (key == null) 
                throw new InvalidOperationException("164030112011");

            GroupingElement ge = this.AggregateIndex.GetAll(key);
            // A null GroupingElement or null Values makes the comparison true, so these cases
            // throw as well as an empty group.
            if (ge?.Values?.IsEmpty() != false) 
                throw new InvalidOperationException("163930112011");

            base.InternalRemoveAt(ge.Values.First());
        }


        protected override void OnInnerListRowAdded(object sender, int innerIndex, int outerIndex)
        {
            // Any inner row addition can change grouping, so everything is invalidated rather than
            // mapping innerIndex to outerIndex.
            this.InvalidateAll();
        }


        public override bool ReadOnly
        {
            get => base.ReadOnly;
            set => base.ReadOnly = value;
        }


        public override Type RowType =>
            typeof(AggregatedRow);

        /// <summary>
        /// Row object for a single group. It exposes its owner typed as AggregatedDataSource.
        /// </summary>
        public class AggregatedRow : DataSourceRowBase
        {
            internal AggregatedRow(DataSourceBase dataSource, int internalRowIndex) : base(dataSource, internalRowIndex)
            {
            }

            public new AggregatedDataSource DataSource
            {
                get => (AggregatedDataSource)base.DataSource;

                protected set => base.DataSource = value;
            }
        }

        protected override object CreateRow(int internalRowIndex)
        {
            return new AggregatedRow(this, internalRowIndex);
        }

        /// <summary>
        /// Grouped rows are not wrapped around inner rows, so the outer row is returned unchanged.
        /// </summary>
        protected internal override object InternalRowFromRow(object outerRow)
        {
            return outerRow;
        }


        /// <summary>
        /// Identity mapping: outer row n is index entry n and InternalRows[n]. The count is the
        /// grouping index count, and each "Next" method delegates to its plain counterpart because
        /// no further mapping follows.
        /// </summary>
        protected class AggregateIndexChainEntry : IndexChainEntry
        {
            public AggregateIndexChainEntry(AggregatedDataSource dataSource)
                : base(dataSource, null, null)
            {
            }

            public override int GetIndex(int outerRowIndex)
            {
                return outerRowIndex;
            }

            public override int GetCount()
            {
                return ((AggregatedDataSource)this.m_DataSource).m_AggregateIndex.Count;
            }

            public override object GetRow(int outerRowIndex)
            {
                return ((AggregatedDataSource)m_DataSource).InternalRows[outerRowIndex];
            }

            public override int GetNextCount()
            {
                return this.GetCount();
            }

            public override int GetNextIndex(int index)
            {
                return this.GetIndex(index);
            }

            public override object GetNextRow(int index)
            {
                return this.GetRow(index);
            }
        }



        /// <summary>
        /// Provides help methods when aggregating column data
        /// </summary>
        /// <param name="gm">The aggretion method</param>
        /// <param name="tCheckEqualResult">A type. If provided, then the function will evaluate whether the input type is equal to the output type of certain aggregation methods.</param>
        /// <returns>True, if the aggregated column shall use the original format or typecoverter</returns>
        public static bool ApplyBaseTypeConverter(GroupByMode gm, Type tCheckEqualResult)
        {
            // Group mode shows the inner values themselves, so base formatting always applies.
            if (gm == GroupByMode.Group)
                return true;

            // GroupByMode is converted through int, which relies on both enums sharing numeric
            // values.
            BriveVik.Data.Aggregation.IAggregationMode am = AggregationModeProvider.GetAggregationModeObject((BriveVik.Data.Aggregation.AggregationMode)(int)gm);
            // When a type is given and the mode's result type differs from it, base formatting is
            // refused. For example, if ResultType maps int to double, passing int returns false.
            if (tCheckEqualResult != null && am.ResultType(tCheckEqualResult) != tCheckEqualResult)
                return false;

            // Otherwise the answer is the mode's SingleValueIdentity flag.
            return am.SingleValueIdentity;
        }

        /// <summary>
        /// Applies the column settings to an <see cref="AggregatedColumn"/>
        /// </summary>
        /// <param name="c">The column</param>
        public static void ApplyColumnSettings(AggregatedColumn c)
        {
            ApplyColumnSettings(c, null);
        }

        /// <summary>
        /// Applies the column settings to an <see cref="AggregatedColumn"/>
        /// </summary>
        /// <param name="c">The column</param>
        public static void ApplyColumnSettings(AggregatedColumn c, Action callBeforeChange)
        {
            // Nothing is applied to a null column or to one with no inner column.
            if (c == null || c.InnerColumn == null) 
                return;

            // The data type is detected first, because the converter lookup below uses c.DataType.
            c.DetectDataType();

            Tuple<TypeConverter, Type> te;

            if (c.InnerColumn != null)
                te = GetAggregatedConverterAndEditor(c.GroupByMode, c.DataType, c.InnerColumn.TypeConverter, c.InnerColumn.TypeEditor, true);
            else
                te = GetAggregatedConverterAndEditor(c.GroupByMode, c.DataType, null, null, false);

            // callBeforeChange runs before each real change, so it can run twice when both the
            // converter and the editor change, and not at all when neither does.
            if (!object.Equals(c.TypeConverter, te.Item1))
            {
                if (callBeforeChange != null)
                    callBeforeChange();
                c.TypeConverter = te.Item1;
            }


            if (c.TypeEditor != te.Item2)
            {
                if (callBeforeChange != null)
                    callBeforeChange();
                c.TypeEditor = te.Item2;
            }
        }

        /// <summary>
        /// Creates a type converter and editor for aggregated columns, based on the underlying datatype, its converter and aggregation
        /// </summary>
        /// <param name="gm">Aggregation mode</param>
        /// <param name="aggregatedType">Datatype of the aggregated column (result type)</param>
        /// <param name="baseTypeConverter">Type converter of the unaggregated column</param>
        /// <param name="baseEditorType">Type editor of the unaggregated column</param>
        /// <param name="baseInfosValid">If true, base type converter and editor will be used where useful</param>
        /// <returns></returns>
        public static Tuple<TypeConverter, Type> GetAggregatedConverterAndEditor(GroupByMode gm, Type aggregatedType, TypeConverter baseTypeConverter, Type baseEditorType, bool baseInfosValid)
        {
            TypeConverter tc = null;
            Type et = null;

            // Base formatting is used only when the mode allows it (without a type check) and the
            // caller marks the base infos as valid.
            if (ApplyBaseTypeConverter(gm, null) && baseInfosValid)
            {
                // A cloneable converter is cloned, so the aggregated column does not share the
                // inner column's converter instance.
                if (baseTypeConverter is ICloneable)
                    tc = (TypeConverter)((ICloneable)baseTypeConverter).Clone();
                else
                    tc = baseTypeConverter;
                et = baseEditorType;
            }
            else
            {
                // Otherwise the default format setting for the result type is used. It becomes
                // null if that setting is not a TypeConverter, and no editor is returned.
                tc = FormatSettingsProvider.Current.GetDefaultFormatSetting(aggregatedType) as TypeConverter;
                et = null;
            }

            return new Tuple<TypeConverter, Type>(tc, et);
        }

        /// <summary>
        /// Creates a type converter for aggregated columns, based on the underlying datatype, its converter and aggregation
        /// </summary>
        /// <param name="gm">Aggregation mode</param>
        /// <param name="baseType">Datatype of the unaggregated column</param>
        /// <param name="baseTypeConverter">Type converter of the unaggregated column</param>
        /// <returns> the type converter for aggregated columns.</returns>
        public static TypeConverter GetAggregatedTypeConverter(GroupByMode gm, Type baseType, TypeConverter baseTypeConverter)
        {
            // For Group mode, the base converter is returned as the same instance, without the
            // cloning done in GetAggregatedConverterAndEditor.
            if (gm == GroupByMode.Group)
                return baseTypeConverter;

            BriveVik.Data.Aggregation.IAggregationMode am = AggregationModeProvider.GetAggregationModeObject((BriveVik.Data.Aggregation.AggregationMode)(int)gm);

            // The result type of the aggregation, not the inner type, decides which default
            // converter applies when base formatting is not used.
            Type aggregatedType = am.ResultType(baseType);

            Tuple<TypeConverter, Type> converterEditor = GetAggregatedConverterAndEditor(gm, aggregatedType, baseTypeConverter, null, true);

            return converterEditor.Item1;
        }

    }
}
