/*
 * Joins two inner data sources into one bindable row set by matching a key column on each side,
 * using the JoinMode values Inner, Left, Right and OuterFull. The joined rows live in a
 * DualReferenceIndex that maps each outer row number to a pair of inner row indexes, with -1 for a
 * side that has no partner. That index is filled lazily through its CreateIndex event, which
 * builds key indexes on both inner lists and walks the driving list. Setting an inner source moves
 * the change handlers from the old list to the new one, regenerates "L."/"R." columns once both
 * sides exist, and resets the view. Inner change events first record which side raised them, so
 * the matching reverse index can map inner row numbers back to outer rows. Adding and removing
 * rows goes through the driving inner list, and the XML methods persist the key names, mode, null
 * handling and index types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using BriveVik.Data.Common.Indexing;
using System.Collections;
using BriveVik.Data.Common.Exceptions;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using System.Xml.Schema;
using System.Xml;

namespace BriveVik.Data.Common.Specialized
{
    /// <summary>
    /// Each outer row is a JoinedDataRow whose position resolves through m_InternalRowIndex to one
    /// left and one right inner row index.
    /// </summary>
    public class JoinedDataSource : DataSourceBase, ICancelAddNew
    {
        /// <summary>
        /// Wires the index events but fills nothing yet. The join index is built only when its
        /// CreateIndex event fires. Both reverse indexes start disabled, so CalcReverseIndex
        /// returns its default and ReverseIndexCount returns 0 until they are enabled.
        /// </summary>
        public JoinedDataSource()
        {
            SerializeColumns = false;
            SyncInnerProperties = false;
            // By default DBNull keys on both sides are matched with each other like any other key
            // value.
            DBNullHandling = JoinDBNullHandling.JoinDBNull;
            m_InternalRowIndex = new DualReferenceIndex("__JoinIndex");
            m_InternalRowIndex.CreateIndex += m_InnerRowIndex_CreateIndex;
            m_ReverseIndex2.Enabled = false;
            // The left and right reverse indexes share one CreateIndex handler, because
            // CreateReverseIndex fills both maps in a single pass over the joined rows.
            m_ReverseIndexLeft = new SimpleIndexBase("__ReverseIndexLeft");
            m_ReverseIndexLeft.CreateIndex += m_ReverseIndexLeft_CreateIndex;
            m_ReverseIndexLeft.Enabled = false;
            m_ReverseIndexRight = new SimpleIndexBase("__ReverseIndexRight");
            m_ReverseIndexRight.CreateIndex += m_ReverseIndexLeft_CreateIndex;
            m_ReverseIndexRight.Enabled = false;

        }

        /// <summary>
        /// Both sources are assigned before the key names. The second source assignment is the one
        /// that runs SyncInnerDataSourceSettings and column generation. Each key name setter then
        /// checks its name against the now-attached list and resets the view.
        /// </summary>
        public JoinedDataSource(
            object leftInnerDataSource,
            object rightInnerDataSource,
            string leftKeyColumn,
            string rightKeyColumn,
            JoinMode mode)
            : this()
        {
            // Either null source is rejected before any property is touched, so a failed call
            // leaves the object in its default state.
            if (leftInnerDataSource == null)
            {
                throw new ArgumentNullException("innerDataSource");
            }
            if (rightInnerDataSource == null)
            {
                throw new ArgumentNullException("innerDataSource");
            }

            LeftInnerDataSource = leftInnerDataSource;
            RightInnerDataSource = rightInnerDataSource;
            LeftKeyColumnName = leftKeyColumn;
            RightKeyColumnName = rightKeyColumn;
            JoinMode = mode;

        }

        protected internal override bool HasIdentity
        {
            get
            {
                return true;
            }
        }


        public override bool IsRootIdentity
        {
            get
            {
                return false;
            }
        }

        public override Type RowType
        {
            get
            {
                return typeof(JoinedDataRow);
            }
        }

        /// <summary>
        /// Resolves the key descriptor lazily by name among the left typed list's columns and
        /// caches it in m_LeftKeyColumn. It stays null while no list is attached or no column
        /// carries that name.
        /// </summary>
        protected PropertyDescriptor LeftKeyColumn
        {
            get
            {
                if (m_LeftKeyColumn == null && LeftInnerTypedList != null)
                {
                    m_LeftKeyColumn =
                        TypedListHelper.Columns(
                            LeftInnerTypedList, true).FirstOrDefault(p => p.Name == LeftKeyColumnName);
                }
                return m_LeftKeyColumn;
            }
        }

        /// <summary>
        /// An unchanged name returns at once without a reset. A null name clears the name and cache
        /// and resets. Any other name is stored, resolved against the attached list, and then
        /// triggers a reset.
        /// </summary>
        public string LeftKeyColumnName
        {
            get
            {
                return m_LeftKeyColumnName;
            }
            set
            {
                if (m_LeftKeyColumnName == value)
                {
                    return;
                }
                if (value == null)
                {
                    m_LeftKeyColumn = null;
                    m_LeftKeyColumnName = null;
                    OnInnerListReset(null, null);
                    return;
                }
                // The cached descriptor is cleared before the read below, so the read resolves the
                // new name instead of returning the old column.
                m_LeftKeyColumn = null;
                m_LeftKeyColumnName = value;
                var pd = LeftKeyColumn;
                // With a list attached, an unknown name throws ArgumentOutOfRangeException. The
                // new name has already been stored at that point.
                if (LeftInnerList != null && pd == null)
                {
                    throw new ArgumentOutOfRangeException();
                }
                // Without a left list the name is only stored, because there is nothing to rebuild
                // yet.
                if (LeftInnerList != null)
                {
                    OnInnerListReset(null, null);
                }
            }
        }

        /// <summary>
        /// Mirror of LeftKeyColumn for the right side. It resolves by name against the right typed
        /// list and is cached in m_RightKeyColumn until one of the reset paths clears it.
        /// </summary>
        protected PropertyDescriptor RightKeyColumn
        {
            get
            {
                if (m_RightKeyColumn == null && RightInnerTypedList != null)
                {
                    m_RightKeyColumn =
                        TypedListHelper.Columns(
                            RightInnerTypedList, true).FirstOrDefault(p => p.Name == RightKeyColumnName);
                }
                return m_RightKeyColumn;
            }
        }

        /// <summary>
        /// Same rules as LeftKeyColumnName: unchanged values are ignored, null clears and resets,
        /// and an unknown name throws only while a right list is attached.
        /// </summary>
        public string RightKeyColumnName
        {
            get
            {
                return m_RightKeyColumnName;
            }
            set
            {
                if (m_RightKeyColumnName == value)
                {
                    return;
                }
                if (value == null)
                {
                    m_RightKeyColumn = null;
                    m_RightKeyColumnName = null;
                    OnInnerListReset(null, null);
                    return;
                }

                m_RightKeyColumn = null;
                m_RightKeyColumnName = value;
                var pd = RightKeyColumn;
                if (RightInnerList != null && pd == null)
                {
                    throw new ArgumentOutOfRangeException();
                }
                if (RightInnerList != null)
                {
                    OnInnerListReset(null, null);
                }
            }
        }

        /// <summary>
        /// A changed mode resets the view, because the mode decides which list drives the join and
        /// whether unmatched rows are kept.
        /// </summary>
        public JoinMode JoinMode
        {
            get
            {
                return m_JoinMode;
            }
            set
            {
                if (m_JoinMode == value)
                {
                    return;
                }
                m_JoinMode = value;
                OnInnerListReset(null, null);

            }
        }

        /// <summary>
        /// Index type requested on the driving list when the join is built, while RightIndexType
        /// goes to the probed list. In Right mode they therefore apply to the right and left lists
        /// respectively. Building the join may overwrite both with LTKeyComparerIndex.
        /// </summary>
        public Type LeftIndexType
        {
            get;
            set;
        }

        public Type RightIndexType
        {
            get;
            set;
        }

        /// <summary>
        /// With DontJoinDBNull, a DBNull key on the driving side is never looked up, so those rows
        /// count as unmatched. They are kept with -1 outside Inner mode and dropped in Inner mode.
        /// </summary>
        public JoinDBNullHandling DBNullHandling
        {
            get;
            set;
        }

        /// <summary>
        /// Subclasses can return false to keep the existing Columns when an inner source is
        /// replaced.
        /// </summary>
        protected virtual bool DoAutogenerateColumns()
        {
            return true;
        }

        /// <summary>
        /// Always yields exactly two items, left then right, including nulls for unset sides.
        /// </summary>
        public override IEnumerable<Object> InnerDataSources
        {
            get
            {
                yield return LeftInnerDataSource;
                yield return RightInnerDataSource;
            }
        }

        /// <summary>
        /// Reassigning the same object does nothing. Otherwise the old list is detached first, then
        /// the new value is validated, attached, synced and given fresh columns, and finally the
        /// view is reset.
        /// </summary>
        public virtual object LeftInnerDataSource
        {
            get
            {
                return m_LeftInnerDataSource;
            }
            set
            {
                if (m_LeftInnerDataSource == value)
                {
                    return;
                }
                // Handlers are removed before validation, so even a rejected value leaves the old
                // list detached. With a null list the type checks fail and nothing is removed.
                DetachLeftInnerList(m_LeftInnerList);
                if (value == null)
                {
                    m_LeftInnerDataSource = null;
                    m_LeftInnerList = null;
                    OnInnerListReset(null, null);
                    OnInnerDataSourceChanged();
                    return;
                }
                // Accepts an IList or an IListSource. GetListFromObject turns the value into the
                // list that is actually bound.
                if (!(value is IList) && !(value is IListSource))
                {
                    throw new ArgumentException("InnerDataSource does not implement IList or IListSource");
                }
                m_LeftInnerDataSource = value;
                m_LeftInnerList = GetListFromObject(value);
                // The resolved list must also be an IDataSource. Otherwise both fields are cleared
                // before throwing, leaving this side empty.
                if (!(m_LeftInnerList is IDataSource))
                {
                    m_LeftInnerDataSource = null;
                    m_LeftInnerList = null;
                    throw new ArgumentException("InnerDataSource must implement IDataSource");
                }
                // A batch update running here or on the new list is reported through TraceHelper
                // instead of thrown. The local batch counter is then forced to 0, which ends any
                // batch in progress on this source.
                if (DataBatchUpdateRunning || ((IDataSource)m_LeftInnerList).DataBatchUpdateRunning)
                {
                    TraceHelper.TraceAndReportError("161225012012 Das Setzen der inneren Datenquelle ist nicht erlaubt, wenn DataBatchUpdateRunning==true ist.", null);
                    m_BatchUpdateRunning = 0;
                }
                AttachLeftInnerList(m_LeftInnerList);

                // Settings and columns need both sides, so assigning only the first source defers
                // this work to the second assignment.
                if (m_LeftInnerDataSource != null && m_RightInnerDataSource != null)
                {
                    SyncInnerDataSourceSettings();
                }

                // Column regeneration runs inside a structural-change suspension, and the finally
                // keeps Begin/End balanced even if generation throws.
                BeginSuspendStructuralChanges();
                try
                {
                    if (DoAutogenerateColumns()
                        && m_LeftInnerDataSource != null && m_RightInnerDataSource != null)
                    {
                        AutoGenerateColumns();
                    }
                }
                finally
                {
                    EndSuspendStructuralChanges();
                }
                // The view is reset before OnInnerDataSourceChanged clears the cached key
                // descriptors and calls ResetColumns.
                OnInnerListReset(null, null);
                OnInnerDataSourceChanged();
            }
        }

        /// <summary>
        /// Same sequence as LeftInnerDataSource for the right side, with one difference: a value
        /// that resolves to a null list returns early.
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
                DetachRightInnerList(m_RightInnerList);
                if (value == null)
                {
                    m_RightInnerDataSource = null;
                    m_RightInnerList = null;
                    OnInnerListReset(null, null);
                    OnInnerDataSourceChanged();
                    return;
                }
                if (!(value is IList) && !(value is IListSource))
                {
                    throw new ArgumentException("080720131731: InnerDataSource does not implement IList or IListSource");
                }
                m_RightInnerDataSource = value;
                m_RightInnerList = GetListFromObject(value);
                // In that case the source object stays stored with a null list. There is no attach
                // and no reset, and IsInvalidInnerList stays true.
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
                // Same batch-update handling as on the left side: the problem is reported, and the
                // local counter is zeroed instead of throwing.
                if (DataBatchUpdateRunning || ((IDataSource)m_RightInnerList).DataBatchUpdateRunning)
                {
                    TraceHelper.TraceAndReportError("1612250120122 Das Setzen der inneren Datenquelle ist nicht erlaubt, wenn DataBatchUpdateRunning==true ist.", null);
                    m_BatchUpdateRunning = 0;
                }
                AttachRightInnerList(m_RightInnerList);

                if (m_LeftInnerDataSource != null && m_RightInnerDataSource != null)
                {
                    SyncInnerDataSourceSettings();
                }

                BeginSuspendStructuralChanges();
                try
                {
                    if (DoAutogenerateColumns()
                        && m_LeftInnerDataSource != null && m_RightInnerDataSource != null)
                    {
                        AutoGenerateColumns();
                    }
                }
                finally
                {
                    EndSuspendStructuralChanges();
                }
                OnInnerListReset(null, null);
                OnInnerDataSourceChanged();
            }
        }

        public virtual IList LeftInnerList
        {
            get
            {
                return m_LeftInnerList;
            }
        }

        /// <summary>
        /// A direct cast, so a list that is not an ITypedList throws InvalidCastException, and a
        /// null list gives null.
        /// </summary>
        public ITypedList LeftInnerTypedList
        {
            get
            {
                return
                    (ITypedList)m_LeftInnerList;

            }
        }

        public virtual IList RightInnerList
        {
            get
            {
                return m_RightInnerList;
            }
        }

        public ITypedList RightInnerTypedList
        {
            get
            {
                return
                    (ITypedList)m_RightInnerList;
            }
        }

        /// <summary>
        /// The list that receives AddNew and RemoveAt: the left list in Left and Inner mode, the
        /// right list in every other mode.
        /// </summary>
        protected IDataSource NormalizedLeftInnerList
        {
            get
            {
                return
                    ((JoinMode == JoinMode.Left) || (JoinMode == JoinMode.Inner))
                    ? ((IDataSource)LeftInnerList)
                    : ((IDataSource)RightInnerList);
            }
        }

        /// <summary>
        /// Returns the left list only in Right mode and the right list otherwise.
        /// InternalCommitRemove commits on this list and on NormalizedLeftInnerList.
        /// </summary>
        protected IDataSource NormalizedRightInnerList
        {
            get
            {
                return
                    ((JoinMode == JoinMode.Right))
                    ? ((IDataSource)LeftInnerList)
                    : ((IDataSource)RightInnerList);
            }
        }

        protected PropertyDescriptor NormalizedLeftKeyColumn
        {
            get
            {
                // This property yields the right key in Right mode and the left key in Inner and
                // Left mode, so it always belongs to NormalizedLeftInnerList.
                return
                    ((JoinMode == JoinMode.Right))
                    ? RightKeyColumn
                    : LeftKeyColumn;
            }
        }

        /// <summary>
        /// Returns the left key only in Right mode and the right key otherwise, matching
        /// NormalizedRightInnerList.
        /// </summary>
        protected PropertyDescriptor NormalizedRightKeyColumn
        {
            get
            {
                return
                    ((JoinMode == JoinMode.Right))
                    ? LeftKeyColumn
                    : RightKeyColumn;
            }
        }

        /// <summary>
        /// Dropping both cached descriptors makes the next key lookup resolve against the newly
        /// attached lists instead of columns of the previous ones.
        /// </summary>
        protected virtual void OnInnerDataSourceChanged()
        {
            m_LeftKeyColumn = null;
            m_RightKeyColumn = null;
            ResetColumns();
        }


        /// <summary>
        /// Each side gets its own handler pair, so an incoming event can tell which reverse index
        /// applies without inspecting the sender.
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
        /// Must remove exactly the handlers AttachLeftInnerList added. Otherwise a replaced list
        /// would keep feeding events into this join.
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
        /// The side is stored before forwarding, because CalcReverseIndex, ReverseIndexAdd and
        /// ReverseIndexRemove all read CurrentReverseIndex during the handling that follows.
        /// </summary>
        private void InternalLeftInnerListChanged(object sender, ListChangedEventArgs e)
        {
            _CurrentReverseIndexState = ReverseIndexState.left;
            OnInnerListChanged(sender, e);
        }

        /// <summary>
        /// Same as the left handler, but selects the right reverse index.
        /// </summary>
        private void InternalRightInnerListChanged(object sender, ListChangedEventArgs e)
        {
            _CurrentReverseIndexState = ReverseIndexState.right;
            OnInnerListChanged(sender, e);
        }

        /// <summary>
        /// Extended events select a side the same way before dispatch.
        /// </summary>
        private void InternalLeftInnerListExtendedChanged(object sender, ExtendedListChangedEventArgs e)
        {
            _CurrentReverseIndexState = ReverseIndexState.left;
            OnInnerListExtendedChanged(sender, e);
        }

        /// <summary>
        /// Right-side counterpart of the extended handler.
        /// </summary>
        private void InternalRightInnerListExtendedChanged(object sender, ExtendedListChangedEventArgs e)
        {
            _CurrentReverseIndexState = ReverseIndexState.right;
            OnInnerListExtendedChanged(sender, e);
        }

        /// <summary>
        /// True only for a JoinedColumn whose inner column descriptor is the given descriptor,
        /// compared with ==. Columns without an inner column or descriptor never match.
        /// </summary>
        static bool IsJoinedColumnWithInnerPropertyDescriptor(Column col, PropertyDescriptor innerPropertyDescriptor)
        {
            if (!(col is JoinedColumn))
            {
                return false;
            }
            if (col.InnerColumn == null || col.InnerColumn.PropertyDescriptor == null)
            {
                return false;
            }
            return (col.InnerColumn.PropertyDescriptor == innerPropertyDescriptor);
        }

        /// <summary>
        /// Maps an inner descriptor to the outer column's descriptor. The last matching column
        /// position is tried first, then a linear scan that updates the cache. A series of change
        /// events for one property therefore costs one check each after the first. Returns null
        /// when no joined column wraps the descriptor.
        /// </summary>
        protected PropertyDescriptor OuterPropertyDescriptorFromInnerPropertyDescriptor(PropertyDescriptor innerPropertyDescriptor)
        {
            if (innerPropertyDescriptor == null)
            {
                return null;
            }
            // The cached position is bounds-checked because Columns can shrink after the position
            // was stored.
            if (m_nLastColumnIdForInnerDescriptor >= 0 && m_nLastColumnIdForInnerDescriptor < Columns.Count)
            {

                if (IsJoinedColumnWithInnerPropertyDescriptor(Columns[m_nLastColumnIdForInnerDescriptor], innerPropertyDescriptor))
                {
                    return Columns[m_nLastColumnIdForInnerDescriptor].PropertyDescriptor;
                }
            }
            for (var i = 0; i < Columns.Count; i++)
            {
                if (IsJoinedColumnWithInnerPropertyDescriptor(Columns[i], innerPropertyDescriptor))
                {
                    m_nLastColumnIdForInnerDescriptor = i;
                    return Columns[i].PropertyDescriptor;
                }
            }
            return null;
        }

        /// <summary>
        /// Both maps are marked dirty and invalidated together. While dirty, CalcReverseIndex falls
        /// back to its default value.
        /// </summary>
        protected override void InvalidateReverseIndex()
        {
            m_ReverseIndexLeft.SetDirty(null);
            m_ReverseIndexLeft.Invalidate();
            m_ReverseIndexRight.SetDirty(null);
            m_ReverseIndexRight.Invalidate();
        }

        /// <summary>
        /// Chosen by the side of the most recent inner event. Any state other than left selects the
        /// right map.
        /// </summary>
        protected SimpleIndexBase CurrentReverseIndex
        {
            get
            {
                return
                    (_CurrentReverseIndexState == ReverseIndexState.left)
                    ? m_ReverseIndexLeft
                    : m_ReverseIndexRight;
            }
        }

        /// <summary>
        /// Returns the stored outer row for an inner row only from an enabled, clean map that has
        /// the key. Otherwise it returns defaultValue, which is -1 unless the caller passes another
        /// value.
        /// </summary>
        protected override int CalcReverseIndex(object sender, int index, int defaultValue = -1)
        {
            if (!CurrentReverseIndex.Enabled)
            {
                return defaultValue;
            }
            if (!CurrentReverseIndex.IsDirty && CurrentReverseIndex.ContainsKey(index))
            {
                return CurrentReverseIndex[index];
            }
            return defaultValue;
        }

        protected override int ReverseIndexCount
        {
            get
            {
                if (!CurrentReverseIndex.Enabled)
                {
                    return 0;
                }
                return CurrentReverseIndex.Count;
            }
        }

        /// <summary>
        /// Records an inner-to-outer mapping on the current side only while that map is enabled. A
        /// disabled map silently ignores the call.
        /// </summary>
        protected override void ReverseIndexAdd(object sender, int newIndex, int index)
        {
            if (CurrentReverseIndex.Enabled)
            {
                CurrentReverseIndex.Add(newIndex, index);
            }
        }

        protected override void ReverseIndexRemove(object sender, int index)
        {
            if (CurrentReverseIndex.Enabled)
            {
                CurrentReverseIndex.Remove(index);
            }
        }

        /// <summary>
        /// Rebuilds both maps only when both are enabled. It walks the joined rows in outer order
        /// and maps each row's left and right inner index to its position. For example, rows (0,2),
        /// (0,5), (1,-1) give a left map 0→0, 0→1, 1→2 and a right map 2→0, 5→1, -1→2.
        /// </summary>
        protected override void CreateReverseIndex(object sender)
        {
            if (!m_ReverseIndexLeft.Enabled || !m_ReverseIndexRight.Enabled)
            {
                return;
            }
            // Capacity is set to the joined row count before clearing, so each map holds one entry
            // per outer row without growing.
            m_ReverseIndexLeft.Capacity = InternalRows.Count;
            m_ReverseIndexLeft.Clear();
            m_ReverseIndexRight.Capacity = InternalRows.Count;
            m_ReverseIndexRight.Clear();
            int tick = Environment.TickCount;
            try
            {
                int outerRowIndex = 0;
                foreach (JoinedDataRow row in this.InternalRows)
                {
                    m_ReverseIndexLeft.Add(row.LeftInnerRowIndex, outerRowIndex);
                    m_ReverseIndexRight.Add(row.RightInnerRowIndex, outerRowIndex);
                    outerRowIndex++;
                }
            }
            catch (OutOfMemoryException e)
            {
                m_ReverseIndexLeft.Clear();
                m_ReverseIndexRight.Clear();
                throw new OutOfMemoryException(e.Message, e);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Handler for both reverse indexes' CreateIndex events. Either event rebuilds both maps.
        /// </summary>
        void m_ReverseIndexLeft_CreateIndex(object sender, EventArgs e)
        {
            CreateReverseIndex(sender);
        }

        /// <summary>
        /// Translates an inner list event into outer events. Structural and reset events are
        /// delegated. Key changes rebuild the join. Ordinary item changes are mapped through the
        /// reverse index to every affected outer row.
        /// </summary>
        protected override void OnInnerListChanged(object sender, ListChangedEventArgs e)
        {
            // Returns before BeginListChanged, so no Begin/End pair is opened while events are
            // disabled.
            if (EventsDisabled)
            {
                return;
            }

            // Every path below, including the early returns, passes through the finally, which
            // keeps BeginListChanged and EndListChanged balanced.
            BeginListChanged(e);
            try
            {
                // Resolved before the switch. It stays null for events without a descriptor or for
                // properties that no joined column exposes.
                PropertyDescriptor outerPd = OuterPropertyDescriptorFromInnerPropertyDescriptor(e.PropertyDescriptor);
                int[] outerRowIndexes = null;
                switch (e.ListChangedType)
                {
                    case ListChangedType.PropertyDescriptorAdded:
                        OnInnerPropertyAdded(sender, e);
                        return;
                    case ListChangedType.PropertyDescriptorDeleted:
                        OnInnerPropertyDeleted(sender, e);
                        return;
                    case ListChangedType.PropertyDescriptorChanged:
                        OnInnerPropertyChanged(sender, e);
                        return;
                    case ListChangedType.Reset:
                        OnInnerListReset(sender, e);
                        return;
                    default:
                        // A change with no descriptor, or on a cached key column, can change which
                        // rows pair up. Outside a batch update the whole join is reset. During one
                        // it is only invalidated, and processing continues.
                        if (e.ListChangedType == ListChangedType.ItemChanged)
                        {
                            if (e.PropertyDescriptor == null || m_LeftKeyColumn == e.PropertyDescriptor || m_RightKeyColumn == e.PropertyDescriptor)
                            {
                                if (BatchUpdateRunning)
                                {
                                    Invalidate();
                                }
                                else
                                {
                                    OnInnerListReset(sender, e);
                                    return;
                                }
                            }
                        }
                        // During a batch update, additions and item changes only invalidate the
                        // join and stop here, so the rebuild is deferred.
                        if (e.ListChangedType == ListChangedType.ItemAdded
                            || e.ListChangedType == ListChangedType.ItemChanged)
                        {
                            if (BatchUpdateRunning)
                            {
                                Invalidate();
                                return;
                            }
                        }
                        // An inner row can appear in several outer rows. For example, left row 4
                        // matched to two right rows gives two outer rows, and GetAll returns both
                        // positions. This lookup needs a joined-column property and an enabled map
                        // for the side that raised the event.
                        if (e.NewIndex >= 0
                            && outerPd is JoinedColumn.JoinedColumnPropertyDescriptor
                            && CurrentReverseIndex.Enabled)
                        {
                            var idx = CurrentReverseIndex.GetAll(e.NewIndex);
                            outerRowIndexes = idx.Values.ToArray();
                        }
                        // Without known outer positions, the event is forwarded with index -1
                        // instead of a guessed row.
                        if (outerRowIndexes == null || outerRowIndexes.Length == 0)
                        {
                            OnInnerListItemChanged(sender, new ListChangedEventArgs(e.ListChangedType, -1, e.PropertyDescriptor));
                            return;
                        }
                        // Outer positions are known, but no outer column exposes the changed
                        // property, so the whole view is reset.
                        if (outerPd == null)
                        {
                            Reset();
                            return;
                        }
                        // One ItemChanged is raised per mapped outer row. Any other change type
                        // resets the view on the first row and returns.
                        foreach (int outerRowIndex in outerRowIndexes)
                        {
                            switch (e.ListChangedType)
                            {
                                case ListChangedType.ItemChanged:
                                    OnInnerListItemChanged(
                                        sender,
                                        new ListChangedEventArgs(e.ListChangedType, outerRowIndex, e.PropertyDescriptor));
                                    break;
                                default:
                                    //Wird bei Joins bisher nicht unterstützt
                                    Reset();
                                    return;
                            }
                        }
                        break;
                }
            }
            finally
            {
                EndListChanged(e);
            }
        }
        /// <summary>
        /// Drops extended events while events are disabled or a side is missing. Otherwise it
        /// dispatches on the event type. Each test is separate, but only one can match because an
        /// event carries a single type.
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
            // The Begin/End pair wraps the dispatch, and the finally closes it even if a handler
            // throws.
            BeginExtendedListChanged(e);
            try
            {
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
        /// Appends a provisional joined row for a newly added inner row at the current end. It
        /// pairs the row with -1 through CreateIndexEntry, so in Right mode the row lands in the
        /// right slot. With 10 rows, inner row 42 becomes outer row 10 as (42,-1) in Left mode. The
        /// outer index, not the inner one, is passed on to the base class.
        /// </summary>
        protected override int OnAddingInnerRow(object sender, int newInnerRowIndex)
        {
            // Resets the cached count so that Count, read twice below, reflects the current index
            // before the entry is added.
            ResetLastCount();
            var outerIndex = this.Count;
            m_InternalRowIndex.Add(Count, CreateIndexEntry(newInnerRowIndex, -1));
            return base.OnAddingInnerRow(sender, outerIndex);
        }

        /// <summary>
        /// The join is invalidated wholesale, because one added row may pair with any number of
        /// rows on the other side.
        /// </summary>
        protected override void OnInnerListRowAdded(object sender, int innerIndex, int outerIndex)
        {
            InvalidateAll();
        }

        /// <summary>
        /// Requeries each side that is an IDataSource, left first.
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

        /// <summary>
        /// The join index is always marked dirty. It is fully invalidated and the cached count
        /// reset only while resetting, or when no batch update and no value setting is running. In
        /// the other cases only the dirty flag is set, and IsDirty reports it.
        /// </summary>
        protected override void InvalidateInnerRows(bool bIvalidateReverseIndex)
        {
            base.InvalidateInnerRows(bIvalidateReverseIndex);
            m_InternalRowIndex.SetDirty(null);
            if (Resetting || ((m_BatchUpdateRunning == 0 && m_SettingValue == 0)))
            {
                m_InternalRowIndex.Invalidate();
                ResetLastCount();
            }
        }

        /// <summary>
        /// When overridden to return true, generated captions get the source caption and a dot as
        /// prefix, such as "Orders.Date".
        /// </summary>
        protected virtual bool AppendTableCaptionToColumnCaption
        {
            get
            {
                return false;
            }
        }

        public override ColumnGenerator GetColumnGenerator()
        {
            return new JoinedColumnGenerator(this);
        }

        /// <summary>
        /// Replaces the whole column set. Existing columns are cleared before the generator's
        /// output is added.
        /// </summary>
        public override void AutoGenerateColumns(object innerDatasource)
        {
            Columns.Clear();
            foreach (var column in GetColumnGenerator().Generate(innerDatasource))
            {
                Columns.Add(column);
            }
        }

        /// <summary>
        /// Passing this selects the generator branch that emits every column of both sides.
        /// </summary>
        public override void AutoGenerateColumns()
        {
            AutoGenerateColumns(this);
        }

        /// <summary>
        /// Throws if a side is missing. The join is marked read-only only when both inner lists are
        /// read-only, so one writable side keeps it editable.
        /// </summary>
        protected override void SyncInnerDataSourceSettings()
        {
            ThrowOnInvalidInnerList();
            LeftKeyColumnName = m_LeftKeyColumnName;
            RightKeyColumnName = m_RightKeyColumnName;
            ReadOnly = LeftInnerList.IsReadOnly && RightInnerList.IsReadOnly;
        }

        protected override bool IsInvalidInnerList
        {
            get
            {
                return (m_LeftInnerList == null || m_RightInnerList == null);
            }
        }

        /// <summary>
        /// Also fails when either list cannot currently get data, which is checked through its
        /// DataSourceBase view.
        /// </summary>
        protected override bool IsInvalidInnerListRecursive()
        {
            if (IsInvalidInnerList)
            {
                return true;
            }
            var leftDataSource = m_LeftInnerList as DataSourceBase;
            if (!leftDataSource.CanGetData)
            {
                return true;
            }
            var rightDataSource = m_RightInnerList as DataSourceBase;
            if (!rightDataSource.CanGetData)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the inner row index on the chosen side for an outer row, or -1 if that side has
        /// no partner. Only the upper bound is checked, against the join index count.
        /// </summary>
        public int GetInnerIndex(
            int outerRowIndex,
            JoinedColumnSource source)
        {
            if (outerRowIndex >= InternalCount)
            {
                throw new ArgumentOutOfRangeException("rowIndex>Count");
            }
            if (source == JoinedColumnSource.Left)
            {
                return m_InternalRowIndex[outerRowIndex].Left;
            }
            return m_InternalRowIndex[outerRowIndex].Right;
        }

        /// <summary>
        /// Builds a row object from the index entry. A missing entry gives null instead of a row.
        /// </summary>
        protected override object CreateRow(int internalRowIndex)
        {
            if (internalRowIndex >= InternalCount)
            {
                throw new ArgumentOutOfRangeException("rowIndex>Count");
            }
            DualReferenceIndex.IndexEntry indexes = m_InternalRowIndex[internalRowIndex];
            if (indexes == null)
            {
                return null;
            }
            return new JoinedDataRow(this, internalRowIndex, indexes.Left, indexes.Right);
        }

        /// <summary>
        /// The row returned by the base class gets its RowIndex updated to the requested outer
        /// position whenever that position is valid.
        /// </summary>
        protected override object GetInnerRow(int innerRowIndex, int outerRowIndex)
        {
            JoinedDataRow row = (JoinedDataRow)base.GetInnerRow(innerRowIndex, outerRowIndex);
            if (row != null && outerRowIndex >= 0)
            {
                row.RowIndex = outerRowIndex;
            }
            return row;
        }

        /// <summary>
        /// Counts as dirty when the base data or the join index needs rebuilding.
        /// </summary>
        protected override bool IsDirty
        {
            get
            {
                return base.IsDirty || m_InternalRowIndex.IsDirty;
            }
        }

        /// <summary>
        /// Each list that handles batch updates itself is told to begin one. For each list that
        /// cannot, this source raises the begin notification on its own behalf, so it may run twice
        /// when neither list handles it.
        /// </summary>
        protected override void InternalBeginDataBatchUpdate()
        {
            if (LeftInnerList is IExtendedBindingListHandler)
            {
                ((IExtendedBindingListHandler)LeftInnerList).HandleBeginBatchUpdate();
            }
            else
            {
                OnBeginDataBatchUpdate(this, new ExtendedListChangedEventArgs(ExtendedListChangedType.BeginBatchUpdate));
            }
            if (RightInnerList is IExtendedBindingListHandler)
            {
                ((IExtendedBindingListHandler)RightInnerList).HandleBeginBatchUpdate();
            }
            else
            {
                OnBeginDataBatchUpdate(this, new ExtendedListChangedEventArgs(ExtendedListChangedType.BeginBatchUpdate));
            }
        }

        /// <summary>
        /// Mirror of the begin method, with the same possible double notification when neither list
        /// handles batch updates.
        /// </summary>
        protected override void InternalEndDataBatchUpdate()
        {
            if (LeftInnerList is IExtendedBindingListHandler)
            {
                ((IExtendedBindingListHandler)LeftInnerList).HandleEndBatchUpdate();
            }
            else
            {
                OnEndDataBatchUpdate(this, new ExtendedListChangedEventArgs(ExtendedListChangedType.EndBatchUpdate));
            }
            if (RightInnerList is IExtendedBindingListHandler)
            {
                ((IExtendedBindingListHandler)RightInnerList).HandleEndBatchUpdate();
            }
            else
            {
                OnEndDataBatchUpdate(this, new ExtendedListChangedEventArgs(ExtendedListChangedType.EndBatchUpdate));
            }
        }
        protected internal override void BeginSetValue(ExtendedListChangedEventArgs e)
        {
            base.BeginSetValue(e);
        }

        protected internal override void EndSetValue(ExtendedListChangedEventArgs e)
        {
            base.EndSetValue(e);
        }

        /// <summary>
        /// Reads the key types from each Column's DataType, with object for a missing column. It
        /// then applies the Type overload's rule.
        /// </summary>
        public static bool ShouldDefaultToLTKeyComparer(
            Column pdLeft,
            Column pdRight,
            Type leftIndexType,
            Type rightIndexType)
        {
            var tLeft = typeof(object);
            var tRight = typeof(object);

            if (pdLeft != null)
            {
                tLeft = pdLeft.DataType;
            }
            if (pdRight != null)
            {
                tRight = pdRight.DataType;
            }
            return ShouldDefaultToLTKeyComparer(tLeft, tRight, leftIndexType, rightIndexType);
        }

        /// <summary>
        /// SpatialIndex on either side disables the override. Otherwise the override applies when
        /// the left key type is object or the two types differ: int with long gives true, int with
        /// int gives false, object with object gives true.
        /// </summary>
        private static bool ForceLTKeyComparer(Type tLeft, Type tRight, Type leftIndexType, Type rightIndexType)
        {
            if (leftIndexType == typeof(SpatialIndex) || rightIndexType == typeof(SpatialIndex))
            {
                return false; // Default IndexType Benutzen
            }
            return tLeft == typeof(Object) || tLeft != tRight;
        }

        /// <summary>
        /// Gives true unless a SpatialIndex is requested or both key types are Double. For example,
        /// string with string gives true, and Double with Double gives false.
        /// </summary>
        public static bool ShouldDefaultToLTKeyComparer(
            Type tLeft,
            Type tRight,
            Type leftIndexType,
            Type rightIndexType)
        {
            if (leftIndexType == typeof(SpatialIndex) || rightIndexType == typeof(SpatialIndex))
            {
                return false; // Default IndexType Benutzen
            }

            if (tLeft == typeof(Double) && tRight == typeof(Double))
            {
                return false; // Default IndexType Benutzen
            }

            return true;
        }

        /// <summary>
        /// Reads the key types from the descriptors' PropertyType, with object for a missing
        /// descriptor, then applies the private rule.
        /// </summary>
        public static bool ForceLTKeyComparer(
            PropertyDescriptor pdLeft,
            PropertyDescriptor pdRight,
            Type leftIndexType,
            Type rightIndexType)
        {
            var tLeft = typeof(object);
            var tRight = typeof(object);

            if (pdLeft != null)
            {
                tLeft = pdLeft.PropertyType;
            }
            if (pdRight != null)
            {
                tRight = pdRight.PropertyType;
            }
            return ForceLTKeyComparer(tLeft, tRight, leftIndexType, rightIndexType);
        }

        /// <summary>
        /// Column overload of the same rule, reading each column's DataType.
        /// </summary>
        public static bool ForceLTKeyComparer(
            Column pdLeft,
            Column pdRight,
            Type leftIndexType,
            Type rightIndexType)
        {
            var tLeft = typeof(object);
            var tRight = typeof(object);

            if (pdLeft != null)
            {
                tLeft = pdLeft.DataType;
            }
            if (pdRight != null)
            {
                tRight = pdRight.DataType;
            }
            return ForceLTKeyComparer(tLeft, tRight, leftIndexType, rightIndexType);
        }

        /// <summary>
        /// Builds the join index from scratch. Both key descriptors are re-resolved, both lists get
        /// key indexes, and every driving key group is probed in the other list.
        /// </summary>
        void m_InnerRowIndex_CreateIndex(object sender, EventArgs e)
        {
            ThrowOnInvalidInnerList();
            // The caches are cleared so the keys are resolved from the lists attached right now.
            m_RightKeyColumn = null;
            m_LeftKeyColumn = null;
            int tick = Environment.TickCount;
            // The driving side comes from the join mode: Left, Inner and OuterFull walk the left list
            // and probe the right one, Right walks the right list and probes the left one. Every outer
            // row yields one combined row per matching inner row, so an outer key with 3 matches
            // yields 3 combined rows.
            IDataSource outerDs = (JoinMode != JoinMode.Right) ? (IDataSource)LeftInnerList : (IDataSource)RightInnerList;
            IDataSource innerDs = (outerDs == LeftInnerList) ? (IDataSource)RightInnerList : (IDataSource)LeftInnerList;

            var outerKey = (JoinMode != JoinMode.Right) ? LeftKeyColumn : RightKeyColumn;
            // The probed key is whichever key the driving side did not take.
            var innerKey = (outerKey == LeftKeyColumn) ? RightKeyColumn : LeftKeyColumn;

            // Sized for the sum of both lists plus 200 spare entries. For example, 1000 and 500
            // rows give a capacity of 1700.
            m_InternalRowIndex.Capacity = ((ICollection)outerDs).Count + ((ICollection)innerDs).Count + 200;

            // Without a driving key the index stays empty, so the join shows no rows.
            if (outerKey == null)
            {
                return;
            }
            // A missing probed key empties an Inner join. Other modes continue with no inner
            // index, so every driving row comes out unmatched.
            if (innerKey == null && JoinMode == JoinMode.Inner)
            {
                return;
            }

            // When the override applies, both index types become LTKeyComparerIndex and stay that
            // way in the properties, so WriteXml writes the changed types.
            if (ForceLTKeyComparer(outerKey, innerKey, LeftIndexType, RightIndexType))
            {
                LeftIndexType = typeof(LTKeyComparerIndex);
                RightIndexType = LeftIndexType;
            }
            PerformanceMonitorAction actUpdateCurrentRows = BeginPerformanceAction("Indizierung eines Joins");
            ((IExtendedBindingList)outerDs).AddIndex(outerKey, LeftIndexType);
            // AddIndex makes sure the key index exists, and the index is then fetched by key name
            // and type.
            var outerIndex = (ISimpleIndex)((IExtendedBindingList)outerDs).Index[outerKey.Name, LeftIndexType];
            ISimpleIndex innerIndex = null;

            if (innerKey != null)
            {
                ((IExtendedBindingList)innerDs).AddIndex(innerKey, RightIndexType);
                innerIndex = (ISimpleIndex)((IExtendedBindingList)innerDs).Index[innerKey.Name, RightIndexType];
            }

            // nCurrIndex is the next outer row number. paired collects probed rows matched at
            // least once, for the OuterFull pass.
            var nCurrIndex = 0;
            var paired = new HashSet<int>();
            object elem = null;
            try
            {
                // Rows come out grouped by key in the driving index's order, not in list order.
                // For example, keys B, A, B in rows 0, 1, 2 give outer row 1 first if the index
                // orders A before B.
                foreach (GroupingElement groupElementOfOuterList in outerIndex)
                {
                    elem = groupElementOfOuterList.Key;
                    // join is false only for a DBNull key under DontJoinDBNull.
                    var join = !(DBNullHandling == JoinDBNullHandling.DontJoinDBNull &&
                        elem is System.DBNull);
                    GroupingElement innerListElements =
                        (innerIndex == null || !join) ?
                        null :
                        innerIndex.GetAll(elem);
                    foreach (int nOuterRowIndex in groupElementOfOuterList.Values)
                    {
                        // The test is true when there is no group, when its Values is null, or
                        // when it is empty. An unmatched driving row is kept with -1 except in
                        // Inner mode.
                        if (innerListElements == null || innerListElements.Values?.IsEmpty() != false)
                        {
                            if (JoinMode != JoinMode.Inner)
                            {
                                m_InternalRowIndex.Add(nCurrIndex, CreateIndexEntry(nOuterRowIndex, -1));
                                nCurrIndex++;
                            }
                        }
                        else
                        {
                            // One outer row per match. A driving row with 3 matching probed rows
                            // yields 3 consecutive outer rows.
                            foreach (int nInnerRowIndex in innerListElements.Values)
                            {
                                m_InternalRowIndex.Add(nCurrIndex, CreateIndexEntry(nOuterRowIndex, nInnerRowIndex));
                                paired.Add(nInnerRowIndex);
                                nCurrIndex++;
                            }
                        }
                    }
                }
                // OuterFull adds the inner rows without a partner after them, -1 on the left side.
                for (int nInnerRowIndex = 0; JoinMode == JoinMode.OuterFull && nInnerRowIndex < ((ICollection)innerDs).Count; nInnerRowIndex++)
                {
                    if (!paired.Contains(nInnerRowIndex))
                    {
                        m_InternalRowIndex.Add(nCurrIndex++, CreateIndexEntry(-1, nInnerRowIndex));
                    }
                }
            }
            catch (OutOfMemoryException ex)
            {
                m_InternalRowIndex.Clear();
                throw new OutOfMemoryException(ex.Message, ex);
            }
            EndPerformanceAction(actUpdateCurrentRows);
        }

        /// <summary>
        /// Takes its arguments as (driving, probed). In Right mode they are swapped, so an entry's
        /// Left is always a left-list index: right row 3 matched to left row 7 becomes Left=7,
        /// Right=3.
        /// </summary>
        private DualReferenceIndex.IndexEntry CreateIndexEntry(int left, int right)
        {
            if (JoinMode == JoinMode.Right)
            {
                return new DualReferenceIndex.IndexEntry(right, left);
            }
            return new DualReferenceIndex.IndexEntry(left, right);
        }


        /// <summary>
        /// Returns 0 without consulting the base class while either side is missing.
        /// </summary>
        public override int Count
        {
            get
            {
                if (LeftInnerList == null || RightInnerList == null)
                {
                    return 0;
                }
                return base.Count;
            }
        }

        /// <summary>
        /// Throws while a side is missing. The count comes from the join index, one entry per
        /// joined row.
        /// </summary>
        protected internal override int InternalCount
        {
            get
            {
                ThrowOnInvalidInnerList();
                int c = 0;
                if (LeftInnerList != null)
                {
                    c = LeftInnerList.Count;
                }
                if (RightInnerList != null)
                {
                    c = RightInnerList.Count;
                }
                return m_InternalRowIndex.Count;
            }
        }

        /// <summary>
        /// Creates a new row object on every call from the stored index pair.
        /// </summary>
        protected internal override object InternalRow(int internalRowIndex)
        {
            ThrowOnInvalidInnerList();
            DualReferenceIndex.IndexEntry indexes = m_InternalRowIndex[internalRowIndex];

            JoinedDataRow row = new JoinedDataRow(this, internalRowIndex, indexes.Left, indexes.Right);
            return row;
        }


        /// <summary>
        /// Collects the inner descriptor of every column that has one and skips columns without it.
        /// The flag turns a re-entrant read into a RecursionException, and the finally clears it
        /// even if an exception is thrown.
        /// </summary>
        protected internal override PropertyDescriptorCollection InternalPropertyDescriptors
        {
            get
            {
                if (m_GettingInternalPropertyDescriptors)
                {
                    throw new RecursionException("3354869745: Recursive call detected");
                }
                m_GettingInternalPropertyDescriptors = true;
                try
                {
                    var col = new List<PropertyDescriptor>();
                    foreach (Column column in Columns)
                    {
                        var ipd = column.InnerPropertyDescriptor;
                        if (ipd != null)
                        {
                            col.Add(ipd);
                        }
                    }
                    return new PropertyDescriptorCollection(col.ToArray());
                }
                finally
                {
                    m_GettingInternalPropertyDescriptors = false;
                }
            }
        }

        /// <summary>
        /// The outer position is read from the row itself. A non-JoinedDataRow argument throws
        /// InvalidCastException.
        /// </summary>
        protected internal override int RowIndexFromRow(object outerRow)
        {
            if (outerRow == null)
            {
                return -1;
            }
            return (
                (JoinedDataRow)outerRow).RowIndex;
        }

        /// <summary>
        /// A joined row serves as its own internal row, so the same object is returned.
        /// </summary>
        protected internal override object InternalRowFromRow(object outerRow)
        {
            if (outerRow == null)
            {
                return null;
            }
            return outerRow;
        }
        protected internal override int InternalRowIndexFromRow(object outerRow)
        {
            if (outerRow == null)
            {
                return -1;
            }
            return ((JoinedDataRow)outerRow).RowIndex;
        }
        /// <summary>
        /// A row belongs to this join only if its DataSource is this instance, so rows from another
        /// join are rejected.
        /// </summary>
        protected internal override bool ContainsRow(object outerRow)
        {
            if (outerRow == null)
            {
                return false;
            }
            return ((JoinedDataRow)outerRow).DataSource == this;
        }

        public override bool AllowEdit
        {
            get
            {
                return (!ReadOnly);
            }
        }

        /// <summary>
        /// Never allowed in Inner mode. Otherwise it follows the driving list's own AllowNew.
        /// </summary>
        public override bool AllowNew
        {
            get
            {
                return
                    (JoinMode != JoinMode.Inner) &&
                    (NormalizedLeftInnerList != null) &&
                    (((IBindingList)NormalizedLeftInnerList).AllowNew);
            }
        }

        /// <summary>
        /// Same rule as AllowNew, using the driving list's AllowRemove.
        /// </summary>
        public override bool AllowRemove
        {
            get
            {
                return
                    (JoinMode != JoinMode.Inner) &&
                    (NormalizedLeftInnerList != null) &&
                    (((IBindingList)NormalizedLeftInnerList).AllowRemove);
            }
        }

        /// <summary>
        /// Creates the row in the driving list and, unless that list is itself a join, commits it
        /// at once. The joined row then appears through the inner list's change events.
        /// </summary>
        public override object AddNew()
        {
            ThrowOnInvalidInnerList();
            ThrowIfReadOnly();
            if (!AllowNew || NormalizedLeftInnerList == null)
            {
                throw new InvalidOperationException();
            }
            // A nested join handles AddNew itself, so the call is delegated without the commit
            // step.
            if (NormalizedLeftInnerList is JoinedDataSource)
            {
                return ((IBindingList)NormalizedLeftInnerList).AddNew();
            }
            object res =
                ((IBindingList)NormalizedLeftInnerList).AddNew();
            if (res != null)
            {
                // The new inner row is committed at once, assuming it is the last item of the
                // driving list. If the commit throws, that row is cancelled and the exception is
                // passed on to the caller.
                try
                {
                    ((ICancelAddNew)NormalizedLeftInnerList)
                        .EndNew(((ICollection)NormalizedLeftInnerList).Count - 1);
                }
                catch
                {
                    ((ICancelAddNew)NormalizedLeftInnerList)
                        .CancelNew(((ICollection)NormalizedLeftInnerList).Count - 1);
                    throw;
                }
            }
            return res;
        }

        /// <summary>
        /// Not supported here; new rows come only through AddNew on the driving list.
        /// </summary>
        protected override Object InternalAddNewInnerRow()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Removes the driving inner row behind the outer row. The left index is used in Left mode
        /// and the right index otherwise, and either failed check throws InvalidOperationException.
        /// </summary>
        protected override void InternalRemoveAt(int outerIndex)
        {
            if (!AllowRemove || NormalizedLeftInnerList == null)
            {
                throw new InvalidOperationException("172530112011");
            }
            JoinedDataRow row = (JoinedDataRow)this[outerIndex];
            if (row == null)
            {
                throw new InvalidOperationException();
            }
            ((IList)NormalizedLeftInnerList).RemoveAt((JoinMode == JoinMode.Left)
                ? row.LeftInnerRowIndex
                : row.RightInnerRowIndex
            );

        }

        /// <summary>
        /// Commits pending removals on both normalized lists, which both have to be
        /// IExtendedBindingList.
        /// </summary>
        protected override void InternalCommitRemove()
        {
            if (NormalizedLeftInnerList != null)
            {
                ((IExtendedBindingList)NormalizedLeftInnerList).CommitRemove();
            }
            if (NormalizedRightInnerList != null)
            {
                ((IExtendedBindingList)NormalizedRightInnerList).CommitRemove();
            }
        }

        /// <summary>
        /// Starts initialization on every inner list that supports ISupportInitialize, left first.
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

        /// <summary>
        /// Routes to the explicit ICancelAddNew implementation with the pending add-new position.
        /// </summary>
        protected override void InternalEndNew()
        {
            if (this != null)
            {
                ((ICancelAddNew)this).EndNew(m_AddNewIndex);
            }
        }

        protected override void InternalCancelNew()
        {

            if (this != null)
            {
                ((ICancelAddNew)this).CancelNew(m_AddNewIndex);
            }
        }

        /// <summary>
        /// Always reports an empty key, and assigning a key throws NotSupportedException.
        /// </summary>
        public override string[] PrimaryKey
        {
            get
            {
                return new string[] { };
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        #region ICancelAddNew Member

        /// <summary>
        /// Acts only on the pending add-new position. It maps that position to an inner index and
        /// cancels there, or cancels the row's edit. Anything else throws
        /// InvalidOperationException.
        /// </summary>
        void ICancelAddNew.CancelNew(int itemIndex)
        {
            if (m_AddNewIndex != itemIndex)
            {
                return;
            }
            int idx = GetInnerIndex(itemIndex);
            if (NormalizedLeftInnerList is ICancelAddNew)
            {
                ((ICancelAddNew)NormalizedLeftInnerList).CancelNew(idx);
            }
            else
            {
                var item = InternalRow(idx);
                if (item is IEditableObject)
                {
                    ((IEditableObject)item).CancelEdit();
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Ignores positions other than the pending one and -1. If neither the driving list nor the
        /// row can commit, it asserts instead of throwing.
        /// </summary>
        void ICancelAddNew.EndNew(int itemIndex)
        {
            if (m_AddNewIndex != itemIndex || itemIndex == -1)
            {
                return;
            }
            int idx = GetInnerIndex(itemIndex);
            if (NormalizedLeftInnerList is ICancelAddNew)
            {
                ((ICancelAddNew)NormalizedLeftInnerList).EndNew(idx);
            }
            else
            {
                var item = InternalRow(idx);
                if (item is IEditableObject)
                {
                    ((IEditableObject)item).EndEdit();
                }
                else
                {
                    TraceHelper.Assert();
                }
            }
        }

        #endregion

        /// <summary>
        /// Each attribute falls back to the current value when absent. Key names and mode go
        /// through their setters, so they validate and reset as usual. A single IndexType attribute
        /// overrides both side types, and child elements are then read by the base class.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            var h = new LTXmlReaderHelper(reader);
            LeftKeyColumnName = h.GetAttribute("LeftKeyColumnName", LeftKeyColumnName);
            RightKeyColumnName = h.GetAttribute("RightKeyColumnName", RightKeyColumnName);
            JoinMode = (JoinMode)h.GetAttribute("Mode", (Enum)JoinMode);
            DBNullHandling = h.GetEnumValue("DBNullHandling", DBNullHandling);
            LeftIndexType = h.GetAttribute("LeftIndexType", LeftIndexType);
            RightIndexType = h.GetAttribute("RightIndexType", RightIndexType);
            var idxType = h.GetAttribute("IndexType", default(Type));
            if (idxType != null)
            {
                LeftIndexType = idxType;
                RightIndexType = idxType;
            }
            h.ReadElements(base.ReadXml);

        }

        /// <summary>
        /// Writes the two side index types separately and never writes a combined IndexType, then
        /// writes the base class content.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            var h = new LTXmlWriterHelper(writer);
            h.WriteAttributeString("LeftKeyColumnName", LeftKeyColumnName);
            h.WriteAttributeString("RightKeyColumnName", RightKeyColumnName);
            h.WriteAttributeString("Mode", (Enum)JoinMode);
            h.WriteEnumValue<JoinDBNullHandling>("DBNullHandling", DBNullHandling);
            h.WriteAttributeString("LeftIndexType", LeftIndexType);
            h.WriteAttributeString("RightIndexType", RightIndexType);
            h.WriteBaseClass(base.WriteXml);
        }

        /// <summary>
        /// Clearing both sources after base.Dispose detaches the change handlers from the inner
        /// lists.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            LeftInnerDataSource = null;
            RightInnerDataSource = null;
        }

        /// <summary>
        /// Holds one left and one right inner row index, with -1 for a side without a partner. The
        /// inner row objects are fetched lazily.
        /// </summary>
        public class JoinedDataRow : DataSourceRowBase
        {
            private object m_LeftInnerRow;
            private object m_RightInnerRow;

            internal JoinedDataRow(
                JoinedDataSource dataSource,
                Int32 internalRowIndex,
                Int32 leftInnerRowIndex,
                Int32 rightInnerRowIndex)
                : base(dataSource, internalRowIndex)
            {
                LeftInnerRowIndex = leftInnerRowIndex;
                RightInnerRowIndex = rightInnerRowIndex;
            }

            public new JoinedDataSource DataSource
            {
                get
                {
                    return (JoinedDataSource)base.DataSource;
                }
                protected set
                {
                    base.DataSource = value;
                }
            }

            protected internal Int32 LeftInnerRowIndex { get; set; }

            protected internal Int32 RightInnerRowIndex { get; set; }

            /// <summary>
            /// Reads from the join's current left list at the given index.
            /// </summary>
            protected internal object LeftInnerListRow(Int32 index)
            {
                return DataSource.LeftInnerList[index];
            }

            protected internal object RightInnerListRow(Int32 index)
            {
                return DataSource.RightInnerList[index];
            }

            /// <summary>
            /// The first non-null fetch is cached and returned for the row's lifetime. A negative
            /// index gives null without touching the list.
            /// </summary>
            public object LeftInnerRow
            {
                get
                {
                    if (m_LeftInnerRow != null)
                    {
                        return m_LeftInnerRow;
                    }
                    if (LeftInnerRowIndex < 0)
                    {
                        return null;
                    }
                    m_LeftInnerRow = LeftInnerListRow(LeftInnerRowIndex);
                    return m_LeftInnerRow;
                }
            }
            /// <summary>
            /// Same lazy, cached fetch as LeftInnerRow, from the right list.
            /// </summary>
            public object RightInnerRow
            {
                get
                {
                    if (m_RightInnerRow != null)
                    {
                        return m_RightInnerRow;
                    }
                    if (RightInnerRowIndex < 0)
                    {
                        return null;
                    }
                    m_RightInnerRow = RightInnerListRow(RightInnerRowIndex);
                    return m_RightInnerRow;
                }
            }
        }


        /// <summary>
        /// Produces JoinedColumn wrappers named "L."/"R." plus the inner column name, with the
        /// inner caption, optionally prefixed by the source caption.
        /// </summary>
        private class JoinedColumnGenerator : ColumnGenerator
        {
            private JoinedDataSource DataSource
            {
                get;set;
            }

            public JoinedColumnGenerator(JoinedDataSource ds)
            {
                DataSource = ds;
            }
            /// <summary>
            /// A ColumnPropertyDescriptor argument yields at most one column, checking the left
            /// columns before the right. Any other argument is cast to JoinedDataSource and yields
            /// all left columns, then all right columns. Either branch yields nothing unless both
            /// sources resolve.
            /// </summary>
            public override IEnumerable<Column> Generate(object dataSource)
            {
                if (dataSource is ColumnPropertyDescriptor)
                {
                    var outerCol = ((ColumnPropertyDescriptor)dataSource).Column;
                    if (DataSource == null)
                    {
                        yield break;
                    }
                    var left = DataSourceBase.GetDataSourceFromObject(DataSource.LeftInnerDataSource);
                    var right = DataSourceBase.GetDataSourceFromObject(DataSource.RightInnerDataSource);
                    if (left != null)
                    {
                        if (right == null)
                        {
                            yield break;
                        }
                        // The left side wins, so a column found on both sides is only wrapped as
                        // "L.", for example "L.Id".
                        if (((IColumnCollection)left).Columns.Contains(outerCol))
                        {
                            var col = new JoinedColumn(outerCol, JoinedColumnSource.Left);
                            col.Name = "L." + outerCol.Name;
                            col.Caption = outerCol.Caption;
                            if (DataSource.AppendTableCaptionToColumnCaption)
                            {
                                col.Caption = left.Caption + "." + col.Caption;
                            }
                            yield return col;
                        }
                        else if (((IColumnCollection)right).Columns.Contains(outerCol))
                        {
                            var col = new JoinedColumn(outerCol, JoinedColumnSource.Right);
                            col.Name = "R." + outerCol.Name;
                            col.Caption = outerCol.Caption;
                            if (DataSource.AppendTableCaptionToColumnCaption)
                            {
                                col.Caption = right.Caption + "." + col.Caption;
                            }
                            yield return col;
                        }
                    }
                }
                else
                {
                    // Left columns Id and Name and right column Id yield L.Id, L.Name and R.Id in
                    // that order. The caption prefix is decided by the generator's own DataSource,
                    // not by ds.
                    var ds = (JoinedDataSource)dataSource;
                    var left = DataSourceBase.GetDataSourceFromObject(ds.LeftInnerDataSource);
                    var right = DataSourceBase.GetDataSourceFromObject(ds.RightInnerDataSource);
                    if (left != null)
                    {
                        if (right == null)
                        {
                            yield break;
                        }
                        foreach (Column col in ((IColumnCollection)left).Columns)
                        {
                            var newCol = new JoinedColumn(col, JoinedColumnSource.Left);
                            newCol.Name = "L." + col.Name;
                            newCol.Caption = col.Caption;
                            if (DataSource.AppendTableCaptionToColumnCaption)
                            {
                                newCol.Caption = left.Caption + "." + newCol.Caption;
                            }
                            yield return newCol;
                        }
                        foreach (Column col in ((IColumnCollection)right).Columns)
                        {
                            var newCol = new JoinedColumn(col, JoinedColumnSource.Right);
                            newCol.Name = "R." + col.Name;
                            newCol.Caption = col.Caption;
                            if (DataSource.AppendTableCaptionToColumnCaption)
                            {
                                newCol.Caption = right.Caption + "." + newCol.Caption;
                            }
                            yield return newCol;
                        }
                    }
                }
            }
        }


        protected enum ReverseIndexState
        {
            left,
            right
        }

        protected IList m_LeftInnerList;
        protected IList m_RightInnerList;
        protected object m_LeftInnerDataSource;
        protected object m_RightInnerDataSource;
        /// <summary>
        /// Side of the most recent inner event, which selects the reverse index used while that
        /// event is handled.
        /// </summary>
        protected ReverseIndexState _CurrentReverseIndexState;

        /// <summary>
        /// Outer row number mapped to a (left, right) inner index pair, with -1 on a side without a
        /// partner.
        /// </summary>
        private DualReferenceIndex m_InternalRowIndex;
        private SimpleIndexBase m_ReverseIndexLeft;
        private SimpleIndexBase m_ReverseIndexRight;
        private PropertyDescriptor m_LeftKeyColumn;
        private string m_LeftKeyColumnName;
        private PropertyDescriptor m_RightKeyColumn;
        private string m_RightKeyColumnName;
        /// <summary>
        /// Column position of the last inner-descriptor match, or -1 when nothing has been cached
        /// yet.
        /// </summary>
        private int m_nLastColumnIdForInnerDescriptor = -1;
        private JoinMode m_JoinMode;
        private Boolean m_GettingInternalPropertyDescriptors;
    }
}
