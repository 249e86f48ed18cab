/*
 * Presents two inner data sources as one read-only list, with left rows first and right rows after
 * them. An outer index below the left count maps to the left list, and the rest map to the right
 * list at index minus that count. Columns come from the left side's visible columns, and each is
 * linked to a right column with the same caption and data type. Both inner lists report changes
 * through handlers that set _IsListChangedLeft for the length of the dispatch, so the column
 * lookup and index translation can tell which side spoke. Setting either side detaches the old
 * events, validates and attaches the new list, then resets the list and regenerates columns.
 * Adding, editing, removing, filtering and sorting are all disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Data.Common.Annotation;
using BriveVik.Data.Common.Properties;
using BriveVik.Data.Common.Source.Common;
using BriveVik.Drawing;

namespace BriveVik.Data.Common.Specialized
{
    public
    class
    UnionDataSource
        : DataSourceBase
        ,
        IIconProvider
    {
        #region Class UnionColumnGenerator

        /// <summary>
        /// Keeps the owning union so Generate can read both inner sources directly.
        /// </summary>
        private
        class
        UnionColumnGenerator
            : ColumnGenerator
        {
            public
            UnionColumnGenerator(UnionDataSource ds)
            {
                DataSource = ds;
            }

            public
            override
            IEnumerable<Column> Generate(object dataSource)
            {
                // Achtung: dataSource wird nicht benutzt. Die beiden inneren Datenquellen des UnionDatasource werden benutzt.

                var left = GetDataSourceFromObject(DataSource.LeftInnerDataSource);

                // The left side alone defines the column set, so a missing left source yields no
                // columns even when a right source is present.
                if (left == null)
                {
                    yield break;
                }
                // A null right source is allowed; the columns are still produced, just without any
                // right-side link.
                var right = GetDataSourceFromObject(DataSource.RightInnerDataSource);
                var cnt = 0;

                // Only visible columns are taken, in sorted order, and cnt numbers them
                // consecutively; three visible left columns get indices 0, 1 and 2 whatever their
                // original positions.
                foreach (Column col in left.Columns.ColumnsNotHidden().ColumnsSorted())
                {
                    var union = new UnionColumn(col);
                    union.SetColumnIndex(cnt++);

                    if (right != null)
                    {
                        // Matching is by caption, not by name; the as-cast gives null if the found
                        // entry is not a Column.
                        var r = right.Columns.FindByCaption(union.Caption) as Column;

                        if (r != null)
                        {
                            // The data types must be equal: a right column with a matching caption
                            // but a different type leaves this union column with no right-side
                            // link.
                            if (r.DataType == union.DataType)
                            {
                                // The right column's Name is stored, not its caption, because
                                // right-side change events are later matched on the property
                                // descriptor's Name.
                                union.RightInnerColumnName = r.Name;
                            }
                        }
                    }

                    yield return union;
                }
            }

            #endregion Class UnionColumnGenerator
        }

        #region Class UnionChainIndexEntry

        /// <summary>
        /// Index entry with a one-to-one mapping: the row count is the sum of both sides and every
        /// outer index maps to itself, with no sort or filter step.
        /// </summary>
        protected
        class
        UnionChainIndexEntry
            : IndexChainEntry
        {
            public
            UnionChainIndexEntry(UnionDataSource dataSource)
                : base(dataSource, null, null)
            {
            }

            public
            UnionDataSource
            UnionDataSource
            {
                get
                {
                    return (UnionDataSource)DataSource;
                }
            }


            public
            int
            GetLeftCount()
            {
                // These counts read the live list Count each time, unlike the cached LeftCount and
                // RightCount properties; a missing owner or list counts as 0.
                return UnionDataSource?.LeftInnerList?.Count ?? 0;
            }


            public
            int
            GetRightCount()
            {
                return UnionDataSource?.RightInnerList?.Count ?? 0;
            }


            public override
            int
            GetCount()
            {
                int leftCount = GetLeftCount();
                int rightCount = GetRightCount();
                // For example, 5 left rows and 3 right rows give 8 outer rows.
                return leftCount + rightCount;
            }


            public override
            int
            GetIndex(int outerRowIndex)
            {
                // Identity mapping, consistent with sorting and filtering being switched off in
                // the constructor.
                return outerRowIndex;
            }


            public override
            object
            GetRow(int outerRowIndex)
            {
                return m_DataSource?.InternalRow(outerRowIndex);
            }


            /// <summary>
            /// The next-level queries give the same answers as this level, since this entry applies
            /// no transformation of its own.
            /// </summary>
            public override
            int
            GetNextCount()
            {
                return GetCount();
            }


            public override
            int
            GetNextIndex(int index)
            {
                return GetIndex(index);
            }


            public override
            object
            GetNextRow(int index)
            {
                return GetRow(index);
            }
        }

        #endregion Class UnionChainIndexEntry

        /// <summary>
        /// Konstruktor des UnionDS mit leeren Datenfeldern
        /// </summary>
        public
        UnionDataSource()
        {
            // -1 means "not yet counted"; LeftCount and RightCount recompute only while their
            // cache is below zero.
            m_LeftLastCount = -1;
            m_RightLastCount = -1;
            SerializeColumns = true;
            SyncInnerProperties = false;

            // Filtering and sorting are off because the index entry below maps outer indices
            // one-to-one.
            _SupportsFiltering = false;
            _SupportsSorting = false;
            // UnionIndex casts m_IndexChain back to this type, so replacing it with another entry
            // type would make that getter throw.
            m_IndexChain = new UnionChainIndexEntry(this);
        }

        protected
        UnionChainIndexEntry
        UnionIndex
        {
            get
            {
                return (UnionChainIndexEntry)m_IndexChain;
            }
        }

        /// <summary>
        /// Yields zero, one or two sources, always left before right, and skips a side that is not
        /// set.
        /// </summary>
        public override
        IEnumerable<object>
        InnerDataSources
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

        public
        virtual
        object
        LeftInnerDataSource
        {
            get
            {
                return m_LeftInnerDataSource;
            }
            set
            {
                // Reference comparison on object: assigning the same instance again returns before
                // any detach, reset or column regeneration.
                if (m_LeftInnerDataSource == value)
                {
                    return;
                }
                // The old list is unsubscribed before anything else; a null old list matches
                // neither interface test, so the first assignment detaches nothing.
                DetachLeftInnerList(m_LeftInnerList);

                if (value == null)
                {
                    m_LeftInnerDataSource = null;
                    m_LeftInnerList = null;
                    OnInnerListReset(null, null);
                    OnInnerDataSourceChanged();
                }
                else
                {
                    // The raw value may be an IList or an IListSource, but the list resolved from
                    // it must also be an IDataSource.
                    if (!(value is IList || value is IListSource))
                        throw new ArgumentException("InnerDataSource does not implement IList or IListSource");

                    m_LeftInnerDataSource = value;
                    m_LeftInnerList = GetListFromObject(value);

                    // A null resolved list also fails this test, so the left setter throws in that
                    // case. Both fields are cleared first, and since the old list was already
                    // detached, the union is left with no left side.
                    if (!(m_LeftInnerList is IDataSource))
                    {
                        m_LeftInnerDataSource = null;
                        m_LeftInnerList = null;
                        throw new ArgumentException("InnerDataSource must implement IDataSource");
                    }

                    // If this union or the new inner list is in a batch update, an error is
                    // reported and this source's batch counter is forced to zero, then the
                    // assignment goes on.
                    if (DataBatchUpdateRunning || ((IDataSource)m_LeftInnerList).DataBatchUpdateRunning)
                    {
                        TraceHelper.TraceAndReportError(
                            "161225012012 Das Setzen der inneren Datenquelle ist nicht erlaubt, wenn DataBatchUpdateRunning==true ist.");
                        m_BatchUpdateRunning = 0;
                    }

                    AttachLeftInnerList(m_LeftInnerList);

                    // Runs only once both sides are set; this class overrides it as a no-op, so
                    // only a subclass override has any effect here.
                    if (m_LeftInnerDataSource != null && m_RightInnerDataSource != null)
                    {
                        SyncInnerDataSourceSettings();
                    }

                    // The list is reset first and the columns are regenerated second; the right
                    // setter uses the opposite order.
                    OnInnerListReset(null, null);
                    OnInnerDataSourceChanged();
                }
            }
        }

        public
        virtual
        object
        RightInnerDataSource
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
                // DetachRightInnerList returns at once on null, so clearing or first-time setting
                // is harmless.
                DetachRightInnerList(m_RightInnerList);

                if (value == null)
                {
                    m_RightInnerDataSource = null;
                    m_RightInnerList = null;
                    OnInnerDataSourceChanged();
                    OnInnerListReset(null, null);
                    return;
                }

                if (!(value is IList || value is IListSource))
                {
                    throw new ArgumentException("080720131731: InnerDataSource does not implement IList or IListSource");
                }

                m_RightInnerDataSource = value;
                m_RightInnerList = GetListFromObject(value);

                // Unlike the left setter, a null resolved list returns quietly: the source object
                // stays stored, but nothing is attached, no reset is raised and RightInnerList
                // stays null, so IsInvalidInnerList reports true.
                if (m_RightInnerList == null)
                {
                    return;
                }

                if (!(m_RightInnerList is IDataSource))
                {
                    m_RightInnerDataSource = null;
                    m_RightInnerList = null;
                    throw new ArgumentException("080720131732: InnerDataSource must implement IDataSource");
                }

                // Same batch-update guard as the left setter, which reports the error, zeroes the
                // counter and goes on.
                if (DataBatchUpdateRunning || ((IDataSource)m_RightInnerList).DataBatchUpdateRunning)
                {
                    TraceHelper.TraceAndReportError(
                        "1612250120122 Das Setzen der inneren Datenquelle ist nicht erlaubt, wenn DataBatchUpdateRunning==true ist.");
                    m_BatchUpdateRunning = 0;
                }

                AttachRightInnerList(m_RightInnerList);

                if (m_LeftInnerDataSource != null && m_RightInnerDataSource != null)
                {
                    SyncInnerDataSourceSettings();
                }

                OnInnerDataSourceChanged();
                OnInnerListReset(null, null);
            }
        }

        public
        virtual
        IList
        LeftInnerList
        {
            get
            {
                return m_LeftInnerList;
            }
        }

        public
        ITypedList
        LeftInnerTypedList
        {
            get
            {
                // A direct cast: it passes null through but throws if the list is not an
                // ITypedList; InternalPropertyDescriptors depends on this getter.
                return (ITypedList)m_LeftInnerList;
            }
        }

        public
        virtual
        IList
        RightInnerList
        {
            get
            {
                return m_RightInnerList;
            }
        }

        public
        ITypedList
        RightInnerTypedList
        {
            get
            {
                return (ITypedList)m_RightInnerList;
            }
        }

        #region Chain of responsibility

        /// <summary>
        /// Invoked after LeftInnerList was setup.
        /// Specialized implementations may register for events here.
        /// </summary>
        /// <param name="list">Liste, an die angehängt werden soll. Falls null, wird Vorgang abgebrochen.</param>
        protected
        virtual
        void
        AttachLeftInnerList(IList list)
        {
            // A list may implement both interfaces, and then both its events are subscribed.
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
        /// Invoked at before LeftInnerList is going to be released.
        /// Specialized implementations may unregister from events here.
        /// </summary>
        protected
        virtual
        void
        DetachLeftInnerList(IList list)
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

        /// <summary>
        /// Invoked after RightInnerList was setup.
        /// Specialized implementations may register for events here.
        /// </summary>
        protected
        virtual
        void
        AttachRightInnerList(IList list)
        {
            if (list == null)
            {
                return;
            }

            if (list is IBindingList)
            {
                ((IBindingList)list).ListChanged += InternalRightInnerListChanged;
            }

            if (list is IExtendedBindingList)
            {
                ((IExtendedBindingList)list).ExtendedListChanged += InternalRightInnerListExtendedChanged;
            }
        }

        /// <summary>
        /// Invoked at before RightInnerList is going to be released.
        /// Specialized implementations may unregister from events here.
        /// </summary>
        protected
        virtual
        void
        DetachRightInnerList(IList list)
        {
            if (list == null)
            {
                return;
            }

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
        /// Invoked after InnerDataSource has changed.
        /// Resets auto-created columns to match new datasource columns.
        /// </summary>
        protected
        virtual
        void
        OnInnerDataSourceChanged()
        {
            ResetColumns();
        }

        private
        void
        InternalLeftInnerListChanged(object sender, ListChangedEventArgs e)
        {
            // The flag tells GetOuterColumnFromInnerColumn and CalcReverseIndex, which the shared
            // handlers call, which side raised the event; finally puts it back to null even if
            // handling throws.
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

        private
        void
        InternalRightInnerListChanged(object sender, ListChangedEventArgs e)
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

        private
        void
        InternalLeftInnerListExtendedChanged(object sender, ExtendedListChangedEventArgs e)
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

        private
        void
        InternalRightInnerListExtendedChanged(object sender, ExtendedListChangedEventArgs e)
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

        protected override
        Column
        GetOuterColumnFromInnerColumn(object sender, PropertyDescriptor pd)
        {
            // Null means no side handler is running, so the call came from outside an event
            // dispatch; it asserts and reports no column.
            if (_IsListChangedLeft == null)
            {
                TraceHelper.Assert();
                return null;
            }

            if (_IsListChangedLeft.Value)
            {
                // Left changes use the base lookup, because the union columns were generated from
                // the left columns.
                return base.GetOuterColumnFromInnerColumn(sender, pd);
            }
            else
            {
                if (pd == null)
                {
                    return null;
                }

                // Right changes are matched on the stored RightInnerColumnName, and the first
                // match wins. A right property without a linked column, for example one whose type
                // differed, gives null.
                var uc = Columns.OfType<UnionColumn>()
                    .Where(c => c.RightInnerColumnName == pd.Name)
                    .FirstOrDefault();

                return uc;
            }
        }

        protected override
        int
        CalcReverseIndex(object sender, int index, int defaultValue = -1)
        {
            // Outside a side handler the side is unknown, so -1 is returned and defaultValue goes
            // unused.
            if (_IsListChangedLeft == null)
            {
                TraceHelper.Assert();
                return -1;
            }

            if (_IsListChangedLeft.Value)
            {
                return index;
            }
            else
            {
                // Right indices are shifted past the left rows: with LeftCount 5, right index 2
                // becomes outer index 7. LeftCount is the cached value.
                return LeftCount + index;
            }
        }

        protected
        override
        void
        OnInnerListChanged(object sender, ListChangedEventArgs e)
        {
            // With events disabled the change is dropped entirely, and Begin/EndListChanged are
            // not called either.
            if (EventsDisabled)
                return;

            // Here an invalid inner list goes through ThrowOnInvalidInnerList, while the
            // extended-event path below just returns in that case.
            ThrowOnInvalidInnerList();
            BeginListChanged(e);

            try
            {
                // An ItemChanged event without a property descriptor skips this branch and matches
                // none of the later ones, so it falls through to a full Reset, as do types such as
                // ItemMoved.
                if (e.ListChangedType == ListChangedType.ItemChanged && e.PropertyDescriptor != null)
                {
                    OnInnerListItemChanged(sender, e);
                }
                else if (e.ListChangedType == ListChangedType.ItemAdded)
                {
                    OnInnerListItemAdded(sender, e);
                }
                else if (e.ListChangedType == ListChangedType.ItemDeleted)
                {
                    OnInnerListItemDeleted(sender, e);
                }
                else if (e.ListChangedType == ListChangedType.PropertyDescriptorAdded)
                {
                    OnInnerPropertyAdded(sender, e);
                }
                else if (e.ListChangedType == ListChangedType.PropertyDescriptorDeleted)
                {
                    OnInnerPropertyDeleted(sender, e);
                }
                else if (e.ListChangedType == ListChangedType.PropertyDescriptorChanged)
                {
                    OnInnerPropertyChanged(sender, e);
                }
                else if (e.ListChangedType == ListChangedType.Reset)
                {
                    OnInnerListReset(sender, e);
                }
                else
                {
                    Reset();
                }
            }
            finally
            {
                // In finally so every BeginListChanged is paired with an EndListChanged even when
                // a handler throws.
                EndListChanged(e);
            }
        }

        protected
        override
        void
        OnInnerListExtendedChanged(object sender, ExtendedListChangedEventArgs e)
        {
            if (EventsDisabled)
                return;

            // With only one side set, extended events are dropped silently.
            if (IsInvalidInnerList)
            {
                return;
            }

            BeginExtendedListChanged(e);

            try
            {
                // Separate if statements rather than else-if; a type that matches none of them
                // does nothing, with no Reset fallback as in OnInnerListChanged.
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
                // Pairs with BeginExtendedListChanged even if a sub-handler throws.
                EndExtendedListChanged(e);
            }
        }

        #endregion Chain of responsibility

        #region IBindingList-implementation

        public override
        Type
        RowType
        {
            get
            {
                return typeof(UnionDataRow);
            }
        }

        public override
        bool
        AllowNew
        {
            get
            {
                return false; // UnionDataSource kann keine neuen Datensätze anlegen
            }
        }

        public override
        bool
        AllowEdit
        {
            get
            {
                // Edits are refused as well; the union only exposes rows from its inner lists.
                return false;
            }
        }

        public override
        bool
        AllowRemove
        {
            get
            {
                return false;
            }
        }
        #endregion IBindingList-implementation

        #region IDataSource-implementation

        public
        override
        string[]
        PrimaryKey
        {
            get
            {
                // A new empty array is returned on each read, and setting a key is rejected.
                return new string[] { };
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public
        override
        bool
        IsRootIdentity
        {
            get
            {
                return true;
            }
        }

        protected
        override bool IsInvalidInnerList
        {
            get
            {
                // Both sides are required; a union with only one list set counts as invalid.
                return m_LeftInnerList == null || m_RightInnerList == null;
            }
        }

        protected
        override
        bool
        IsInvalidInnerListRecursive()
        {
            if (IsInvalidInnerList)
            {
                return true;
            }

            // On top of the null check, a side that is a DataSourceBase must be able to get data;
            // other list types are only checked for null.
            var lDS = m_LeftInnerList as DataSourceBase;
            var rDS = m_RightInnerList as DataSourceBase;
            var l = lDS != null && !lDS.CanGetData;
            var r = rDS != null && !rDS.CanGetData;

            return l || r;
        }

        protected internal
        override
        int
        InternalCount
        {
            get
            {
                // Goes through the index entry, so it is the live sum of both list counts rather
                // than the cached LeftCount plus RightCount.
                return m_IndexChain.GetCount();
            }
        }

        protected internal override
        PropertyDescriptorCollection
        InternalPropertyDescriptors
        {
            get
            {
                // Property descriptors come from the left list only; with no left list this is
                // null.
                return LeftInnerTypedList?.GetItemProperties(null);
            }
        }

        protected internal override
        bool
        HasIdentity
        {
            get
            {
                return true;
            }
        }
        #endregion IDataSource-implementation

        #region IDataSource-virtual-methods

        public override
        ColumnGenerator
        GetColumnGenerator()
        {
            return new UnionColumnGenerator(this);
        }

        public override void AutoGenerateColumns(object innerDataSource)
        {
            // The existing columns are cleared first, so every call rebuilds the set from scratch.
            Columns.Clear();

            // The argument is passed on, but UnionColumnGenerator ignores it and reads the inner
            // sources itself.
            foreach (var col in GetColumnGenerator().Generate(innerDataSource))
            {
                Columns.Add(col);
            }
        }

        public override
        void
        AutoGenerateColumns()
        {
            AutoGenerateColumns(this);
        }

        #endregion IDataSource-virtual-methods

        protected
        override
        void
        ResetLastCount()
        {
            // Both side caches are set back to -1 with the base count, so the next LeftCount or
            // RightCount read counts again.
            base.ResetLastCount();
            m_LeftLastCount = -1;
            m_RightLastCount = -1;
        }

        protected
        int
        LeftCount
        {
            get
            {
                if (m_LeftLastCount > -1)
                {
                    return m_LeftLastCount;
                }
                // A missing list is cached as 0 and stays that way until ResetLastCount, because 0
                // passes the greater-than -1 test.
                m_LeftLastCount = LeftInnerList?.Count ?? 0;
                return m_LeftLastCount;
            }
        }

        protected
        int
        RightCount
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

        protected
        override
        object
        CreateRow(int internalRowIndex)
        {
            // Only the upper bound is checked here; a negative index is not rejected by this
            // method.
            if (internalRowIndex >= InternalCount)
            {
                throw new ArgumentOutOfRangeException("rowIndex>Count");
            }

            var left = true;
            var rowIndex = internalRowIndex;
            var leftCount = LeftCount;

            // With LeftCount 5, outer index 4 stays left at position 4, while outer index 7 goes
            // right at position 2.
            if (internalRowIndex >= leftCount)
            {
                left = false;
                rowIndex = internalRowIndex - leftCount;
            }

            // The outer position is passed as the row's rowIndex and the side-local position as
            // its internalRowIndex. For outer 7 with LeftCount 5, RowIndex is 7 and the base
            // receives 2, which InternalRowFromRow later uses to index the right list.
            return new UnionDataRow(this, internalRowIndex, rowIndex, left);
        }

        protected
        override
        object
        InternalAddNewInnerRow()
        {
            // Matches AllowNew being false.
            throw new NotSupportedException();
        }

        /// <summary>
        /// These batch, edit, remove and row-added hooks do nothing here, matching AllowNew,
        /// AllowEdit and AllowRemove all being false.
        /// </summary>
        protected
        override
        void
        InternalBeginDataBatchUpdate()
        {
        }

        protected
        override
        void
        InternalCancelNew()
        {
        }

        protected
        override
        void
        InternalCommitRemove()
        {
        }

        protected
        override
        void
        InternalEndDataBatchUpdate()
        {
        }

        protected
        override
        void
        InternalEndNew()
        {
        }

        protected override
        void
        InternalRemoveAt(int outerIndex)
        {
        }

        protected override
        void
        OnInnerListRowAdded(object sender, int internalListIndex, int innerListIndex)
        {
        }

        protected
        override
        void
        RequeryInnerList()
        {
            // Each side is requeried independently; the setters only accept lists that are
            // IDataSource, so a set side always qualifies.
            if (LeftInnerList is IDataSource)
            {
                ((IDataSource)LeftInnerList).Requery();
            }

            if (RightInnerList is IDataSource)
            {
                ((IDataSource)RightInnerList).Requery();
            }
        }

        /// <summary>
        /// Empty, so the setters' call once both sides are set has no effect in this class.
        /// </summary>
        protected
        override
        void
        SyncInnerDataSourceSettings()
        {
        }

        /// <summary>
        /// Left records which inner list the row comes from, and RowIndex holds its position in the
        /// combined union.
        /// </summary>
        public
        class
        UnionDataRow
            : DataSourceRowBase
        {
            internal
            UnionDataRow(UnionDataSource dataSource, int rowIndex, int internalRowIndex, bool left)
                : base(dataSource, internalRowIndex)
            {
                Left = left;
                RowIndex = rowIndex;
            }

            public
            UnionDataSource
            DataSource
            {
                get
                {
                    return (UnionDataSource)base.DataSource;
                }
            }
        }

        protected internal
        override
        bool
        ContainsRow(object outerRow)
        {
            var row = outerRow as UnionDataRow;
            // Only rows created by this very union instance count; rows of another union or of
            // another row type give false.
            return row != null && row.DataSource == this;
        }

        #region Non-IDataSource API

        protected internal
        override
        void
        InternalBeginInit()
        {
            // Initialization brackets are forwarded to whichever inner lists support them, left
            // before right.
            if (m_LeftInnerList is ISupportInitialize)
            {
                ((ISupportInitialize)m_LeftInnerList).BeginInit();
            }

            if (m_RightInnerList is ISupportInitialize)
            {
                ((ISupportInitialize)m_RightInnerList).BeginInit();
            }
        }

        protected internal
        override
        void
        InternalEndInit()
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

        protected internal
        override
        object
        InternalRow(int index)
        {
            return InternalRows[index];
        }

        protected internal
        override
        object
        InternalRowFromRow(object outerRow)
        {
            // The cast throws for any row that is not a UnionDataRow. The side flag selects the
            // list, and a null list on that side yields null.
            var row = (UnionDataRow)outerRow;
            if (row.Left)
            {
                return LeftInnerList?[row.InternalRowIndex];
            }
            return RightInnerList?[row.InternalRowIndex];
        }

        protected internal
        override
        int
        InternalRowIndexFromRow(object outerRow)
        {
            // Returns the side-local position, not the position in the union.
            return ((UnionDataRow)outerRow).InternalRowIndex;
        }

        protected internal
        override
        int
        RowIndexFromRow(object outerRow)
        {
            // Returns the position in the union, which is the outer index CreateRow received.
            return ((UnionDataRow)outerRow).RowIndex;
        }

        #endregion Non-IDataSource API

        IImage IIconProvider.GetIcon(IconProviderArgs args)
        {
            // The icon is looked up by key in the shared image cache, which is given the embedded
            // resource along with the requested size and background colour.
            return XamlImageCache.Instance.GetBitmap(
                "Union_Xaml",
                Resources.Union,
                args.Size,
                args.BackColor
                );
        }
    }
}
