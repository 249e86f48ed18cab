/*
 * Filters the rows of an inner data source through events instead of a fixed predicate. A filter
 * run fires BeginFilterRows, then fires DoFilterRow once per candidate index from the filter index
 * chain, and fires EndFilterRows in a finally block even if filtering fails. Handlers drop a row
 * by setting Cancel. The indices that are kept are written into the filter index in their original
 * order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Common.Logging;

namespace BriveVik.Data.Common.Specialized
{
#pragma warning disable SA1402 // File may only contain a single type
    public class EventFilterDataSource : DataSource
    {
        public EventFilterDataSource()
        {
            SyncInnerProperties = true;
        }

        public EventFilterDataSource(object innerDataSource, bool autogenerateColumns)
            : base(innerDataSource, autogenerateColumns)
        {
            SyncInnerProperties = true;
        }

        public event EventHandler BeginFilterRows;

        public event FilterRowEventHandler DoFilterRow;

        public event EventHandler EndFilterRows;

        /// <summary>
        /// Every assignment marks filter and sort dirty, but the source is reset only when the flag
        /// really changes, so assigning the same value does not refresh bound views.
        /// </summary>
        public bool FilterEnabled
        {
            get
            {
                return m_FilterIndex.Enabled;
            }

            set
            {
                bool save = m_FilterIndex.Enabled;

                m_FilterIndex.Enabled = value;

                SetDirtyFilter();
                SetDirtySort();
                if (save != value)
                {
                    Reset();
                }
            }
        }

        protected virtual FilterRowEventArgs CreateFilterRowEventArgs()
        {
            return new FilterRowEventArgs(this);
        }

        protected virtual void InternalBeginFilterRows()
        {
            if (BeginFilterRows != null)
            {
                BeginFilterRows(this, EventArgs.Empty);
            }
        }

        protected virtual void InternalEndFilterRows()
        {
            if (EndFilterRows != null)
            {
                EndFilterRows(this, EventArgs.Empty);
            }
        }

        protected virtual void InternalFilterRow(FilterRowEventArgs args)
        {
            if (DoFilterRow != null)
            {
                DoFilterRow(this, args);
            }
        }

        protected override void OnFilter()
        {
            int startFilter = Environment.TickCount;
            // The chain reports how many inner indices reach this stage, and GetNextIndex maps
            // each position back to an inner index.
            int count = m_FilterIndexChain.GetNextCount();

            InternalBeginFilterRows();
            try
            {
                int index;
                object row;
                // One args object is reused for every row, so a handler must not keep a reference
                // to it beyond its own call.
                FilterRowEventArgs args = CreateFilterRowEventArgs();
                List<int> filterRows = new List<int>(count);
                for (int i = 0; i < count; i++)
                {
                    index = m_FilterIndexChain.GetNextIndex(i);
                    row = GetInnerRow(index, -1);

                    args.Row = row;
                    args.Index = index;
                    // Cancel is cleared for each row so that one rejection does not carry over to
                    // the next row.
                    args.Cancel = false;
                    try
                    {
                        InternalFilterRow(args);
                    }
                    catch (Exception x)
                    {
                        // A failing handler is logged, and the row is then kept or dropped
                        // according to Cancel as it stood when the exception was thrown.
                        x.TraceError(true);
                    }

                    if (!args.Cancel)
                    {
                        filterRows.Add(index);
                    }
                }

                // Filter position i maps to inner index filterRows[i]. For example, if inner
                // indices 0, 2 and 5 pass, positions 0, 1 and 2 map to them.
                m_FilterIndex.Capacity = filterRows.Count;
                for (int i = 0; i < filterRows.Count; i++)
                {
                    m_FilterIndex.Add(i, filterRows[i]);
                }
            }
            finally
            {
                InternalEndFilterRows();
            }
        }

        /// <summary>
        /// The three filter events are cleared after base disposal, which releases their
        /// subscribers.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            BeginFilterRows = null;
            EndFilterRows = null;
            DoFilterRow = null;
        }

        public delegate void FilterRowEventHandler(object sender, FilterRowEventArgs e);

        public class FilterRowEventArgs : CancelEventArgs
        {
            private object m_Row;

            private int m_Index;

            private DataSourceBase m_DataSource;

            public FilterRowEventArgs(DataSourceBase dataSource)
            {
                m_DataSource = dataSource;
            }

            public object Row
            {
                get
                {
                    return m_Row;
                }

                internal set
                {
                    m_Row = value;
                }
            }

            /// <summary>
            /// Resolves the internal row through the data source on every read; it is not stored.
            /// </summary>
            public object InnerRow
            {
                get
                {
                    return m_DataSource.InternalRowFromRow(m_Row);
                }
            }

            public int Index
            {
                get
                {
                    return m_Index;
                }

                internal set
                {
                    m_Index = value;
                }
            }

            public DataSourceBase DataSource
            {
                get
                {
                    return m_DataSource;
                }

                internal set
                {
                    m_DataSource = value;
                }
            }
        }
    }
#pragma warning restore SA1402 // File may only contain a single type
}
