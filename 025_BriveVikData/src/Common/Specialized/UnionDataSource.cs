/*
 * Presents two inner data sources as one read-only list in which every row of the left source
 * comes first, followed by every row of the right source. Each outer row is a UnionDataRow that
 * records its side and its index within that side; CreateRow derives both from the outer position
 * and the left count. Columns are built from the left source's visible columns, and each is linked
 * to a right column with the same caption and data type. While an event from either inner list is
 * being dispatched, a side flag is set so that column lookup and index translation use the right
 * side. Adding, editing and removing rows are not supported.
 */
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BriveVik.Common.Logging;
using BriveVik.Data.Common.Properties;
using BriveVik.Common.Graphics;
using BriveVik.Data.Common;
using BriveVik.Drawing;

namespace BriveVik.Data.Common.Specialized
{
    /// <summary>
    /// The union reports itself as invalid until both inner lists are present, and the row count is
    /// always the sum of the two inner counts.
    /// </summary>
    public class UnionDataSource : DataSourceBase, IIconProvider
    {
        /// <summary>
        /// The objects as assigned by callers, which may be IListSource wrappers; the m_*InnerList
        /// fields hold the lists resolved from them.
        /// </summary>
        protected object m_LeftInnerDataSource;
        protected object m_RightInnerDataSource;

        protected IList m_LeftInnerList;
        protected IList m_RightInnerList;

        /// <summary>
        /// Cached side counts, where -1 means not yet read; LeftCount and RightCount fill them on
        /// first access and ResetLastCount sets them back to -1.
        /// </summary>
        protected int m_LeftLastCount = -1;
        protected int m_RightLastCount = -1;

        /// <summary>
        /// True while an event from the left list is handled, false while one from the right list
        /// is handled, and null otherwise; the handlers reset it in finally blocks so an exception
        /// cannot leave it set.
        /// </summary>
        private bool? _IsListChangedLeft;

        /// <summary>
        /// Filtering and sorting are switched off and the index chain is replaced by
        /// UnionChainIndexEntry, whose outer and inner positions are identical.
        /// </summary>
        public UnionDataSource()
        {
            SerializeColumns = true;
            SyncInnerProperties = false;

            _SupportsFiltering = false;
            _SupportsSorting = false;

            m_IndexChain = new UnionChainIndexEntry(this);
        }

        /// <summary>
        /// The cast holds as long as m_IndexChain keeps the entry installed by the constructor.
        /// </summary>
        protected UnionChainIndexEntry UnionIndex => (UnionChainIndexEntry)m_IndexChain;

        #region Property LeftInnerDataSource, RightInnerDataSource, LeftInnerList, RightInnerList

        /// <summary>
        /// Yields the left source and then the right one, skipping any side that is unset, so it
        /// produces zero to two items.
        /// </summary>
        public override IEnumerable<object> InnerDataSources
        {
            get
            {
                if (LeftInnerDataSource != null)
                {
                    yield return LeftInnerDataSource;
                }
                if (RightInnerDataSource != null)
                {
                    yield return RightInnerDataSource;
                }
            }
        }

        public virtual object LeftInnerDataSource
        {
            get
            {
                return m_LeftInnerDataSource;
            }
            set
            {
                // Object equality here is reference comparison, so assigning the same object again
                // causes no detach, reset or column rebuild.
                if (m_LeftInnerDataSource == value)
                {
                    return;
                }

                // The old list is detached before any checks, so its events stop reaching this
                // source even if the assignment below throws.
                DetachLeftInnerList(m_LeftInnerList);

                // Clearing a side drops both the object and its resolved list, then resets rows
                // and rebuilds columns.
                if (value == null)
                {
                    m_LeftInnerDataSource = null;
                    m_LeftInnerList = null;
                    OnInnerListReset(null, null);
                    OnInnerDataSourceChanged();
                    return;
                }

                // Anything that is neither an IList nor an IListSource is rejected before any
                // field changes.
                if (!(value is IList) && !(value is IListSource))
                {
                    throw new ArgumentException("InnerDataSource does not implement IList or IListSource");
                }

                m_LeftInnerDataSource = value;
                m_LeftInnerList = GetListFromObject(value);

                // The resolved list must also be an IDataSource; because the old list is already
                // detached, rejecting here leaves the left side empty.
                if (!(m_LeftInnerList is IDataSource))
                {
                    m_LeftInnerDataSource = null;
                    m_LeftInnerList = null;

                    throw new ArgumentException("InnerDataSource must implement IDataSource");
                }

                // If this source or the new list is in a batch update, an error is reported and
                // this source's batch counter is forced to zero; the assignment then continues.
                if (DataBatchUpdateRunning || ((IDataSource)m_LeftInnerList).DataBatchUpdateRunning)
                {
                    TraceHelper.TraceAndReportError("161225012012 Das Setzen der inneren Datenquelle ist nicht erlaubt, wenn DataBatchUpdateRunning==true ist.", null);
                    m_BatchUpdateRunning = 0;
                }

                AttachLeftInnerList(m_LeftInnerList);

                // SyncInnerDataSourceSettings runs only once both sides are set; it is empty in
                // this class, so it acts as a hook for subclasses.
                if (m_LeftInnerDataSource != null && m_RightInnerDataSource != null)
                {
                    SyncInnerDataSourceSettings();
                }

                // Rows are reset first and columns rebuilt afterwards, so the generator sees the
                // new left and right sources.
                OnInnerListReset(null, null);
                OnInnerDataSourceChanged();
            }
        }

        /// <summary>
        /// Behaves like LeftInnerDataSource, except that a value resolving to no list is kept
        /// unattached and the union then stays invalid.
        /// </summary>
        public virtual object RightInnerDataSource
        {
            get
            {
                return m_RightInnerDataSource;
            }
            set
            {
                if (m_RightInnerDataSource == value)
                {
                    return;
                }

                // The previous right list stops raising events into this source before the new
                // value is checked.
                DetachRightInnerList(m_RightInnerList);

                if (value == null)
                {
                    m_RightInnerDataSource = null;
                    m_RightInnerList = null;
                    OnInnerDataSourceChanged();
                    OnInnerListReset(null, null);
                    return;
                }

                if (!(value is IList) && !(value is IListSource))
                {
                    throw new ArgumentException("080720131731: InnerDataSource does not implement IList or IListSource");
                }

                m_RightInnerDataSource = value;
                m_RightInnerList = GetListFromObject(value);

                // A right source that resolves to no list is kept as the data source without being
                // attached, but columns are still rebuilt and the list is still reset.
                if (m_RightInnerList == null)
                {
                    OnInnerDataSourceChanged();
                    OnInnerListReset(null, null);
                    return;
                }

                // Clearing both fields before throwing leaves the right side empty, since the old
                // list was already detached.
                if (!(m_RightInnerList is IDataSource))
                {
                    m_RightInnerDataSource = null;
                    m_RightInnerList = null;

                    throw new ArgumentException("080720131732: InnerDataSource must implement IDataSource");
                }

                // As on the left side, a running batch update is reported and this source's batch
                // counter is cleared, but the assignment proceeds.
                if (DataBatchUpdateRunning || ((IDataSource)m_RightInnerList).DataBatchUpdateRunning)
                {
                    TraceHelper.TraceAndReportError("1612250120122 Das Setzen der inneren Datenquelle ist nicht erlaubt, wenn DataBatchUpdateRunning==true ist.", null);
                    m_BatchUpdateRunning = 0;

                }

                AttachRightInnerList(m_RightInnerList);

                // The settings sync waits until the left side is also present.
                if (m_LeftInnerDataSource != null && m_RightInnerDataSource != null)
                {
                    SyncInnerDataSourceSettings();
                }

                OnInnerDataSourceChanged();

                OnInnerListReset(null, null);
            }
        }


        public virtual IList LeftInnerList => m_LeftInnerList;

        /// <summary>
        /// Null when no left list is set; the explicit cast throws InvalidCastException for a list
        /// that does not implement ITypedList.
        /// </summary>
        public ITypedList LeftInnerTypedList => (ITypedList)m_LeftInnerList;


        public virtual IList RightInnerList => m_RightInnerList;
            
        public ITypedList RightInnerTypedList => (ITypedList)m_RightInnerList;


        /// <summary>
        /// Subscribes to ListChanged and ExtendedListChanged only where the list implements the
        /// matching interface; each Attach must be paired with the matching Detach on the same
        /// list.
        /// </summary>
        protected virtual void AttachLeftInnerList(IList list)
        {
            if (list is IBindingList)
            {
                ((IBindingList)list).ListChanged += InternalLeftInnerListChanged;
            }

            if (list is IExtendedBindingList)
            {
                ((IExtendedBindingList)list).ExtendedListChanged += InternalLeftInnerListExtendedChanged;
            }
        }

        /// <summary>
        /// A null list or one without binding interfaces passes both type tests as false, so
        /// detaching it does nothing.
        /// </summary>
        protected virtual void DetachLeftInnerList(IList list)
        {
            if (list is IBindingList)
            {
                ((IBindingList)list).ListChanged -= InternalLeftInnerListChanged;
            }

            if (list is IExtendedBindingList)
            {
                ((IExtendedBindingList)list).ExtendedListChanged -= InternalLeftInnerListExtendedChanged;
            }
        }

        protected virtual void AttachRightInnerList(IList list)
        {
            if (list is IBindingList)
            {
                ((IBindingList)list).ListChanged += InternalRightInnerListChanged;
            }

            if (list is IExtendedBindingList)
            {
                ((IExtendedBindingList)list).ExtendedListChanged += InternalRightInnerListExtendedChanged;
            }
        }

        protected virtual void DetachRightInnerList(IList list)
        {
            if (list is IBindingList)
            {
                ((IBindingList)list).ListChanged -= InternalRightInnerListChanged;
            }

            if (list is IExtendedBindingList)
            {
                ((IExtendedBindingList)list).ExtendedListChanged -= InternalRightInnerListExtendedChanged;
            }
        }

        /// <summary>
        /// Any change of an inner source rebuilds the outer columns through ResetColumns.
        /// </summary>
        protected virtual void OnInnerDataSourceChanged()
        {
            ResetColumns();
        }
        #endregion


        /// <summary>
        /// Marks the event as coming from the left list before forwarding it to the shared handler.
        /// </summary>
        private void InternalLeftInnerListChanged(object sender, ListChangedEventArgs e)
        {
            _IsListChangedLeft = true;

            try
            {
                OnInnerListChanged(sender, e);
            }
            finally
            {
                _IsListChangedLeft = null;
            }
        }

        /// <summary>
        /// Marks the event as coming from the right list, which makes CalcReverseIndex add the left
        /// count.
        /// </summary>
        private void InternalRightInnerListChanged(object sender, ListChangedEventArgs e)
        {
            _IsListChangedLeft = false;

            try
            {
                OnInnerListChanged(sender, e);
            }
            finally
            {
                _IsListChangedLeft = null;
            }
        }

        private void InternalLeftInnerListExtendedChanged(object sender, ExtendedListChangedEventArgs e)
        {
            _IsListChangedLeft = true;

            try
            {
                OnInnerListExtendedChanged(sender, e);
            }
            finally
            {
                _IsListChangedLeft = null;
            }
        }

        private void InternalRightInnerListExtendedChanged(object sender, ExtendedListChangedEventArgs e)
        {
            _IsListChangedLeft = false;

            try
            {
                OnInnerListExtendedChanged(sender, e);
            }
            finally
            {
                _IsListChangedLeft = null;
            }
        }

        /// <summary>
        /// Maps an inner property to an outer column according to the side flag: left events use
        /// the base mapping, right events search the UnionColumns by their right column name.
        /// </summary>
        protected override Column GetOuterColumnFromInnerColumn(object sender, PropertyDescriptor pd)
        {
            // Called outside an inner list event, the side is unknown, so it asserts and returns
            // no column.
            if (!_IsListChangedLeft.HasValue)
            {
                TraceHelper.Assert();
                return null;
            }

            if (_IsListChangedLeft.Value)
            {
                return base.GetOuterColumnFromInnerColumn(sender, pd);
            }


            if (pd == null)
            {
                return null;
            }

            // Returns null when no union column was linked to this right property, for example
            // when no caption matched during generation.
            UnionColumn result = (from c in Columns.OfType<UnionColumn>() where c.RightInnerColumnName == pd.Name select c).FirstOrDefault();

            return result;
        }

        /// <summary>
        /// Converts an index in the side list that raised the event into a union position. Example:
        /// with 3 left rows, right index 1 becomes 3 + 1 = 4, while left index 1 stays 1.
        /// </summary>
        protected override int CalcReverseIndex(object sender, int index, int defaultValue = -1)
        {
            if (!_IsListChangedLeft.HasValue)
            {
                TraceHelper.Assert();
                return -1;
            }

            if (_IsListChangedLeft.Value)
            {
                return index;
            }

            // LeftCount may return the cached value rather than the live count of the left list.
            return LeftCount + index;
        }



        /// <summary>
        /// Dispatches each standard list change to its handler inside a Begin/EndListChanged pair;
        /// EndListChanged runs in finally even when a handler throws.
        /// </summary>
        protected override void OnInnerListChanged(object sender, ListChangedEventArgs e)
        {
            if (EventsDisabled)
            {
                return;
            }

            // Unlike the extended handler, which silently ignores events while a side is missing,
            // this path calls ThrowOnInvalidInnerList.
            ThrowOnInvalidInnerList();

            BeginListChanged(e);
            try
            {
                // An ItemChanged without a property descriptor does not match here and falls
                // through to a full Reset.
                if (e.ListChangedType == ListChangedType.ItemChanged && e.PropertyDescriptor != null)
                {
                    OnInnerListItemChanged(sender, e);
                    return;
                }
                if (e.ListChangedType == ListChangedType.ItemAdded)
                {
                    OnInnerListItemAdded(sender, e);
                    return;
                }
                if (e.ListChangedType == ListChangedType.ItemDeleted)
                {
                    OnInnerListItemDeleted(sender, e);
                    return;
                }
                if (e.ListChangedType == ListChangedType.PropertyDescriptorAdded)
                {
                    OnInnerPropertyAdded(sender, e);
                    return;
                }
                if (e.ListChangedType == ListChangedType.PropertyDescriptorDeleted)
                {
                    OnInnerPropertyDeleted(sender, e);
                    return;
                }
                if (e.ListChangedType == ListChangedType.PropertyDescriptorChanged)
                {
                    OnInnerPropertyChanged(sender, e);
                    return;
                }
                if (e.ListChangedType == ListChangedType.Reset)
                {
                    OnInnerListReset(sender, e);
                    return;
                }

                // Any change type not handled above, such as ItemMoved, resets the whole list.
                Reset();
            }
            finally
            {
                EndListChanged(e);
            }
        }

        /// <summary>
        /// Extended events are ignored while events are disabled or either inner list is missing.
        /// </summary>
        protected override void OnInnerListExtendedChanged(object sender, ExtendedListChangedEventArgs e)
        {
            if (EventsDisabled)
            {
                return;
            }

            if (IsInvalidInnerList)
            {
                return;
            }

            BeginExtendedListChanged(e);
            try
            {
                // Each event has one type, so at most one of these independent checks runs its
                // handler.
                if (e.ExtendedListChangedType == ExtendedListChangedType.BeforeItemAdded)
                {
                    OnBeforeItemAdded(sender, e);
                }

                if (e.ExtendedListChangedType == ExtendedListChangedType.AfterItemAdded)
                {
                    OnAfterItemAdded(sender, e);
                }

                if (e.ExtendedListChangedType == ExtendedListChangedType.BeforeRemove)
                {
                    OnBeforeRemove(sender, e);
                }

                if (e.ExtendedListChangedType == ExtendedListChangedType.CommitRemove)
                {
                    OnCommitRemove(sender, e);
                }

                if (e.ExtendedListChangedType == ExtendedListChangedType.BeforeItemChanged)
                {
                    OnBeforeItemChanged(sender, e);
                }

                if (e.ExtendedListChangedType == ExtendedListChangedType.AfterItemChanged)
                {
                    OnAfterItemChanged(sender, e);
                }

                if (e.ExtendedListChangedType == ExtendedListChangedType.BeforePropertyAdded)
                {
                    OnBeforePropertyAdded(sender, e);
                }

                if (e.ExtendedListChangedType == ExtendedListChangedType.AfterPropertyAdded)
                {
                    OnAfterPropertyAdded(sender, e);
                }

                if (e.ExtendedListChangedType == ExtendedListChangedType.BeforePropertyChanged)
                {
                    OnBeforePropertyChanged(sender, e);
                }

                if (e.ExtendedListChangedType == ExtendedListChangedType.AfterPropertyChanged)
                {
                    OnAfterPropertyChanged(sender, e);
                }

                if (e.ExtendedListChangedType == ExtendedListChangedType.BeforePropertyRemoved)
                {
                    OnBeforePropertyRemoved(sender, e);
                }

                if (e.ExtendedListChangedType == ExtendedListChangedType.AfterPropertyRemoved)
                {
                    OnAfterPropertyRemoved(sender, e);
                }

                if (e.ExtendedListChangedType == ExtendedListChangedType.BeginBatchUpdate)
                {
                    OnBeginDataBatchUpdate(sender, e);
                }

                if (e.ExtendedListChangedType == ExtendedListChangedType.EndBatchUpdate)
                {
                    OnEndDataBatchUpdate(sender, e);
                }

                if (e.ExtendedListChangedType == ExtendedListChangedType.Invalidate)
                {
                    OnInvalidate(sender, e);
                }

                if (e.ExtendedListChangedType == ExtendedListChangedType.RowStateChanged)
                {
                    OnRowStateChanged(sender, e);
                }

                if (e.ExtendedListChangedType == ExtendedListChangedType.DataRefresh)
                {
                    OnDataRefresh(sender, e);
                }
            }
            finally
            {
                EndExtendedListChanged(e);
            }
        }

        /// <summary>
        /// Rows are always UnionDataRow, whatever the inner sources' row types.
        /// </summary>
        public override Type RowType
        {
            get
            {
                return typeof(UnionDataRow);
            }
        }

        /// <summary>
        /// The union is read-only, so AllowNew, AllowEdit and AllowRemove all return false.
        /// </summary>
        public override bool AllowNew
        {
            get
            {
                return false;
            }
        }

        public override bool AllowEdit
        {
            get
            {
                return false;
            }
        }

        public override bool AllowRemove
        {
            get
            {
                return false;
            }
        }

        
        /// <summary>
        /// Has no primary key; reading returns an empty array and setting throws
        /// NotSupportedException.
        /// </summary>
        public override string[] PrimaryKey
        {
            get
            {
                return new string[0];
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public override bool IsRootIdentity
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// A row of the union: RowIndex is its position in the union, and the inherited
        /// InternalRowIndex is its position within the side named by Left.
        /// </summary>
        public class UnionDataRow : DataSourceRowBase
        {
            /// <summary>
            /// The inner side index is passed to the base as internalRowIndex, which
            /// InternalRowFromRow later uses to read the side list.
            /// </summary>
            internal UnionDataRow(UnionDataSource dataSource, int rowIndex, int internalRowIndex, bool left)
                : base(dataSource, internalRowIndex)
            {
                Left = left;
                RowIndex = rowIndex;
            }


            public UnionDataSource DataSource => (UnionDataSource)base.DataSource;

            public bool Left { get; }

        }

        /// <summary>
        /// True while either side list is missing, including a right source that resolved to no
        /// list.
        /// </summary>
        protected override bool IsInvalidInnerList
        {
            get
            {
                return (m_LeftInnerList == null || m_RightInnerList == null);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031")]
        protected override bool IsInvalidInnerListRecursive()
        {
            if (IsInvalidInnerList)
            {
                return true;
            }

            var leftds = m_LeftInnerList as DataSourceBase;
            var rightds = m_RightInnerList as DataSourceBase;

            // The non-short-circuit | evaluates CanGetData on both sides; a side list that is not
            // a DataSourceBase counts as able to get data.
            bool result = (leftds != null && !leftds.CanGetData) | (rightds != null && !rightds.CanGetData);

            return result;

        }

        /// <summary>
        /// Counts are read live from both inner lists on each call, without the
        /// LeftCount/RightCount cache.
        /// </summary>
        protected internal override int InternalCount => m_IndexChain.GetCount();

        /// <summary>
        /// Property descriptors come only from the left typed list, or null when no left list is
        /// set.
        /// </summary>
        protected internal override PropertyDescriptorCollection InternalPropertyDescriptors
        {
            get
            {
                if (LeftInnerTypedList != null)
                {
                    return LeftInnerTypedList.GetItemProperties(null);
                }

                return null;
            }
        }


        protected internal override bool HasIdentity => true;

        public override ColumnGenerator GetColumnGenerator()
        {
            return new UnionColumnGenerator(this);
        }

        /// <summary>
        /// Replaces all columns with those produced by UnionColumnGenerator, which ignores its
        /// argument and reads both sides from the owning source.
        /// </summary>
        public override void AutoGenerateColumns(object innerDataSource)
        {
            Columns.Clear();
            foreach (var column in GetColumnGenerator().Generate(innerDataSource))
            {
                Columns.Add(column);
            }
        }
       
        public override void AutoGenerateColumns()
        {
            AutoGenerateColumns(this);
        }

        /// <summary>
        /// Index chain entry with an identity mapping: outer index and chain index are the same,
        /// and the count is the sum of both side counts.
        /// </summary>
        protected class UnionChainIndexEntry : IndexChainEntry
        {
            public UnionChainIndexEntry(UnionDataSource dataSource)
                : base(dataSource, null, null)
            {
            }

            public UnionDataSource UnionDataSource => (UnionDataSource)DataSource;

            public int GetLeftCount()
            {
                // A missing source or missing left list gives 0 through the null-conditional chain
                // and GetValueOrDefault.
                return (UnionDataSource?.LeftInnerList?.Count).GetValueOrDefault();
            }

            public int GetRightCount()
            {
                return (UnionDataSource?.RightInnerList?.Count).GetValueOrDefault();
            }

            public override int GetCount()
            {
                int leftCount = GetLeftCount();
                int rightCount = GetRightCount();
                return leftCount + rightCount;
            }

            /// <summary>
            /// No filtering or sorting applies, so every outer index maps to itself.
            /// </summary>
            public override int GetIndex(int outerRowIndex)
            {
                return outerRowIndex;
            }

            public override object GetRow(int outerRowIndex)
            {
                // Rows are fetched through the owning source's InternalRow, which reads from
                // InternalRows.
                return m_DataSource?.InternalRow(outerRowIndex);
            }

            public override int GetNextCount()
            {
                return GetCount();
            }

            public override int GetNextIndex(int index)
            {
                return GetIndex(index);
            }

            public override object GetNextRow(int index)
            {
                return GetRow(index);
            }
        }

        /// <summary>
        /// Clears the base cache and both side caches, so the next LeftCount and RightCount read
        /// the inner lists again.
        /// </summary>
        protected override void ResetLastCount()
        {
            base.ResetLastCount();
            m_LeftLastCount = -1;
            m_RightLastCount = -1;
        }

        /// <summary>
        /// Returns the cached left count if one is stored; otherwise reads the left list, counting
        /// a missing list as 0, and caches the result.
        /// </summary>
        protected int LeftCount
        {
            get
            {
                if (m_LeftLastCount > -1)
                {
                    return m_LeftLastCount;
                }
                
                m_LeftLastCount = LeftInnerList?.Count ?? 0;

                return m_LeftLastCount;
            }
        }

        protected int RightCount
        {
            get
            {
                if (m_RightLastCount > -1)
                {
                    return m_RightLastCount;
                }

                m_RightLastCount = RightInnerList?.Count ?? 0;

                return m_RightLastCount;
            }
        }


        /// <summary>
        /// Splits an outer index into side and inner index. Example: with 3 left and 2 right rows,
        /// index 2 maps to left row 2, and index 4 is not less than 3, so it maps to right row 4 -
        /// 3 = 1.
        /// </summary>
        protected override object CreateRow(int internalRowIndex)
        {
            // Indexes at or beyond the live total throw; negative indexes are not checked here and
            // map to the left side.
            if (internalRowIndex >= InternalCount)
            {
                throw new ArgumentOutOfRangeException(@"rowIndex>Count");
            }

            bool left = true;
            int innerRowIndex = internalRowIndex;

            // The cached left count decides the split, so after the left list changes size the
            // cache must be reset for rows to map correctly.
            var leftCount = LeftCount;

            if (internalRowIndex >= leftCount)
            {
                left = false;
                innerRowIndex = internalRowIndex - leftCount;
            }

            return new UnionDataRow(this, internalRowIndex, innerRowIndex, left);
        }

        /// <summary>
        /// New rows cannot be added through the union.
        /// </summary>
        protected override object InternalAddNewInnerRow()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The batch, new-row and remove hooks do nothing because the union neither edits nor
        /// stores rows of its own.
        /// </summary>
        protected override void InternalBeginDataBatchUpdate()
        {
        }

        protected override void InternalCancelNew()
        {
        }

        protected override void InternalCommitRemove()
        {
        }

        protected override void InternalEndDataBatchUpdate()
        {
        }

        protected override void InternalEndNew()
        {
        }

        protected override void InternalRemoveAt(int outerIndex)
        {
        }

        protected override void OnInnerListRowAdded(object sender, int internalListIndex, int innerListIndex)
        {
        }

        /// <summary>
        /// Requeries each side that is an IDataSource; a missing side is skipped.
        /// </summary>
        protected override void RequeryInnerList()
        {
            if (LeftInnerList is IDataSource)
            {
                ((IDataSource)LeftInnerList).Requery();
            }

            if (RightInnerList is IDataSource)
            {
                ((IDataSource)RightInnerList).Requery();
            }
        }

        protected override void SyncInnerDataSourceSettings()
        {

        }

        /// <summary>
        /// Only a UnionDataRow created for this very instance counts as contained, compared by
        /// reference.
        /// </summary>
        protected internal override bool ContainsRow(object outerRow)
        {
            var row = outerRow as UnionDataRow;

            return row != null && ReferenceEquals(row.DataSource, this);
        }

        /// <summary>
        /// Forwards BeginInit to each inner list that supports initialization; InternalEndInit
        /// forwards EndInit the same way.
        /// </summary>
        protected internal override void InternalBeginInit()
        {
            if (m_LeftInnerList is ISupportInitialize)
            {
                ((ISupportInitialize)m_LeftInnerList).BeginInit();
            }
            if (m_RightInnerList is ISupportInitialize)
            {
                ((ISupportInitialize)m_RightInnerList).BeginInit();
            }
        }

        protected internal override void InternalEndInit()
        {
            if (m_LeftInnerList is ISupportInitialize)
            {
                ((ISupportInitialize)m_LeftInnerList).EndInit();
            }

            if (m_RightInnerList is ISupportInitialize)
            {
                ((ISupportInitialize)m_RightInnerList).EndInit();
            }
        }

        protected internal override object InternalRow(int index)
        {
            return InternalRows[index];
        }

        /// <summary>
        /// Looks up the inner item by the row's side and side index, or returns null when that side
        /// has no list.
        /// </summary>
        protected internal override object InternalRowFromRow(object outerRow)
        {
            var row = (UnionDataRow)outerRow;

            if (row.Left)
            {
                return LeftInnerList?[row.InternalRowIndex];
            }
            return RightInnerList?[row.InternalRowIndex];
        }

        /// <summary>
        /// Gives the position within the row's own side, not within the union.
        /// </summary>
        protected internal override int InternalRowIndexFromRow(object outerRow)
        {
            var row = (UnionDataRow)outerRow;

            return row.InternalRowIndex;
        }

        /// <summary>
        /// Gives the position within the union, as assigned in CreateRow.
        /// </summary>
        protected internal override int RowIndexFromRow(object outerRow)
        {
            var row = (UnionDataRow)outerRow;

            return row.RowIndex;
        }

        IImage IIconProvider.GetIcon(IconProviderArgs args)
        {
            // The icon comes from the shared image cache under a fixed key and is built from the
            // Union resource at the requested size and background colour.
            return XamlImageCache.Instance.GetBitmap(@"Union_Xaml", Resources.Union, args.Size, args.BackColor);
        }

        /// <summary>
        /// Builds union columns from the owning source's two sides rather than from the object
        /// passed to Generate.
        /// </summary>
        private class UnionColumnGenerator : ColumnGenerator
        {
            private UnionDataSource DataSource { get; set; }

            public UnionColumnGenerator(UnionDataSource ds)
            {
                DataSource = ds;
            }

            public override IEnumerable<Column> Generate(object dataSource)
            {
                // Without a resolvable left source no columns are produced at all.
                var left = GetDataSourceFromObject(DataSource.LeftInnerDataSource);
                if (left == null)
                {
                    yield break;
                }

                // A missing right source is allowed; columns are then created without any right
                // column name.
                var right = GetDataSourceFromObject(DataSource.RightInnerDataSource);

                // Column indexes are numbered 0, 1, 2 and so on in the sorted order of the left
                // source's visible columns.
                var i = 0;
                foreach (var col in left.Columns.ColumnsNotHidden().ColumnsSorted())
                {
                    var c = new UnionColumn(col);
                    c.SetColumnIndex(i++);

                    if (right != null)
                    {
                        
                        // A right column is linked only when its caption matches and its data type
                        // equals that of the left column; otherwise RightInnerColumnName stays
                        // unset.
                        var rc = right.Columns.FindByCaption(c.Caption) as Column;
                        if (rc != null && rc.DataType == c.DataType)
                        {
                            c.RightInnerColumnName = rc.Name;
                        }
                    }
                    yield return c;
                }

               
            }

            /// <summary>
            /// Resolves a data source object through DataSourceBase.GetDataSourceFromObject.
            /// </summary>
            private static IDataSource GetDataSourceFromObject(object value)
            {
                return DataSourceBase.GetDataSourceFromObject(value);
            }
        }
    }

}
