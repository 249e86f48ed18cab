/*
 * Row filter view whose filter decisions are made by event handlers. Each filter pass caches the
 * item properties and raises BeginFilterRows. It then raises FilterRow once per source row,
 * passing the row, its source index and the properties; a handler sets Cancel to drop the row.
 * EndFilterRows follows, and the cached properties are released. With no FilterRow handler, every
 * row is kept.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
namespace BriveVik.Data.List
{
    public delegate void FilterRowEventHandler(object sender, FilterRowEventArgs e);

    /// <summary>
    /// Cancel starts false, so a row stays in the view unless a handler cancels it.
    /// </summary>
    public sealed class FilterRowEventArgs : CancelEventArgs
    {
        private object m_Row;
        private int m_Index;

        private PropertyDescriptorCollection m_Properties;

        public FilterRowEventArgs(PropertyDescriptorCollection properties, object row, int index)
        {
            m_Properties = properties;
            m_Row = row;
            m_Index = index;
        }

        public PropertyDescriptorCollection Properties
        {
            get
            {
                return m_Properties;
            }
        }

        public object Row
        {
            get
            {
                return m_Row;
            }
        }

        public int Index
        {
            get
            {
                return m_Index;
            }
        }
    }

    public class EventDrivenTypedRowFilterBindingListView
        :
        TypedRowFilterBindingListView
    {
        public EventDrivenTypedRowFilterBindingListView(ITypedList list) : base(list)
        {
        }

        public event EventHandler BeginFilterRows;
        public event FilterRowEventHandler FilterRow;
        public event EventHandler EndFilterRows;

        /// <summary>
        /// Set only between the begin and end of a filter pass, and null outside it.
        /// </summary>
        PropertyDescriptorCollection m_Properties;

        protected override void InternalBeginFilterRows()
        {
            m_Properties = GetItemProperties(null);

            if (BeginFilterRows != null)
                BeginFilterRows(this, EventArgs.Empty);

        }

        protected override void InternalEndFilterRows()
        {
            m_Properties = null;
            if (EndFilterRows != null)
                EndFilterRows(this, EventArgs.Empty);
        }

        /// <summary>
        /// All handlers share one args object, so a later handler can clear a Cancel set by an
        /// earlier one.
        /// </summary>
        protected override bool InternalFilterRow(object row, int index)
        {
            FilterRowEventArgs e = new FilterRowEventArgs(m_Properties, row, index);

            if (FilterRow != null)
            {
                FilterRow(this, e);
            }

            return !e.Cancel;
        }

        /// <summary>
        /// Clears the handler lists before the base detaches from the source list.
        /// </summary>
        public override void Dispose()
        {
            FilterRow = null;
            BeginFilterRows = null;
            EndFilterRows = null;
            base.Dispose();
        }
    }

}
