/*
 * Data source that can hold back list-change notifications and release them later. While
 * DelayChanges is on, FireListChanged queues most events in m_DelayedChanges and raises
 * Invalidated, and PushDelayedChanges forwards the queue through the base notification path.
 * AddNew, InternalRemoveAt and ApplySort set SuppressDelay around their base calls so that their
 * notifications skip the queue. When a batch update is committed, pending changes are either
 * flushed or replaced by a single Reset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BriveVik.Data.Common.Specialized
{
#pragma warning disable SA1402 // File may only contain a single type
    public class GridViewDataSource : DataSource
    {
        private List<ListChangedEventArgs> m_DelayedChanges = new List<ListChangedEventArgs>();

        public GridViewDataSource()
            : base()
        {
            Init();
        }

        public GridViewDataSource(object innerDataSource, bool autogenerateColumns)
            : base(innerDataSource, autogenerateColumns)
        {
            Init();
        }

        private void Init()
        {
            SyncInnerProperties = true;
            DelayChanges = false;
        }

        public override bool AllowEdit
        {
            get
            {
                return base.AllowEdit;
            }
        }

        public Func<GridViewDataSource, FilterRow> CreateFilterRowFunc { get; set; }

        public override BriveVik.Data.Common.FilterRow CreateFilterRow()
        {
            if (CreateFilterRowFunc != null)
            {
                return CreateFilterRowFunc(this);
            }
            else
            {
                return base.CreateFilterRow();
            }
        }

        /// <summary>
        /// Nothing happens when the batch changed nothing. Otherwise delayed mode flushes the
        /// queued events and immediate mode issues a full Reset.
        /// </summary>
        protected override void OnCommitDataBatchUpdate()
        {
            if (!DataBatchUpdateChangeTracking.HasChanged())
            {
                return;
            }

            if (DelayChanges)
            {
                PushDelayedChanges();
                return;
            }

            Reset();
        }

        public bool DelayChanges { get; set; }
        private bool SuppressDelay { get; set; }

        /// <summary>
        /// The flag is cleared in finally so that an exception in the base call cannot leave later
        /// notifications skipping the queue.
        /// </summary>
        public override object AddNew()
        {
            SuppressDelay = true;
            try
            {
                return base.AddNew();
            }
            finally
            {
                SuppressDelay = false;
            }
        }

        protected override void InternalRemoveAt(int outerIndex)
        {
            SuppressDelay = true;
            try
            {
                base.InternalRemoveAt(outerIndex);
            }
            finally
            {
                SuppressDelay = false;
            }

        }

        protected override void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            SuppressDelay = true;
            try
            {
                base.ApplySort(property, direction);
            }
            finally
            {
                SuppressDelay = false;
            }
        }

        /// <summary>
        /// The delayed path is taken only when DelayChanges is on, SuppressDelay is off and
        /// m_SettingValue is not positive. An ItemAdded outside a batch first flushes the queue so
        /// earlier events arrive before it. A Reset replaces the whole queue and is flushed at once
        /// unless a batch is running. All other events are only queued. Outside the delayed path,
        /// events raised while a batch update runs are not forwarded.
        /// </summary>
        protected internal override void FireListChanged(ListChangedEventArgs args)
        {
            if (DelayChanges && !SuppressDelay && m_SettingValue <= 0)
            {
                if (!BatchUpdateRunning && args.ListChangedType == ListChangedType.ItemAdded)
                {
                    PushDelayedChanges();
                    base.FireListChanged(args);
                }
                else if (args.ListChangedType == ListChangedType.Reset)
                {
                    m_DelayedChanges.Clear();
                    m_DelayedChanges.Add(args);
                    if (!BatchUpdateRunning)
                    {
                        PushDelayedChanges();
                    }
                }
                else
                {
                    m_DelayedChanges.Add(args);
                }

                // Invalidated fires for every event that takes the delayed path, whether or not
                // the event was queued.
                if (Invalidated != null)
                {
                    Invalidated(this, EventArgs.Empty);
                }

                return;
            }

            if (!BatchUpdateRunning)
            {
                base.FireListChanged(args);
            }
        }

        public bool IsOwned { get; set; }

        public event EventHandler<ExtendedListChangedEventArgs> RowStateChanged;

        protected override void OnRowStateChanged(object sender, ExtendedListChangedEventArgs e)
        {
            if (RowStateChanged != null)
            {
                RowStateChanged(sender, e);
            }

            base.OnRowStateChanged(sender, e);
        }

        public event EventHandler Invalidated;

        /// <summary>
        /// Sends the queued events in arrival order through the base method, bypassing the queueing
        /// above. The queue is cleared in finally, so a listener exception also discards the events
        /// not yet sent.
        /// </summary>
        public void PushDelayedChanges()
        {
            if (m_DelayedChanges.Count > 0)
            {
                try
                {
                    for (int i = 0; i < m_DelayedChanges.Count; i++)
                    {
                        base.FireListChanged(m_DelayedChanges[i]);
                    }
                }
                finally
                {
                    m_DelayedChanges.Clear();
                }
            }
        }

        public bool HasDelayedChanges
        {
            get
            {
                return m_DelayedChanges.Count > 0;
            }
        }

        /// <summary>
        /// Whenever an inner data source exists, this reports the inner list's IsReadOnly. The
        /// setter still stores its value in the base, which shows only when there is no inner
        /// source.
        /// </summary>
        public override bool ReadOnly
        {
            get
            {
                if (InnerDataSource != null)
                {
                    return InnerList.IsReadOnly;
                }
                else
                {
                    return base.ReadOnly;
                }
            }

            set
            {
                base.ReadOnly = value;
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            Invalidated = null;
            CreateFilterRowFunc = null;
            RowStateChanged = null;
        }
    }
#pragma warning restore SA1402 // File may only contain a single type
}
