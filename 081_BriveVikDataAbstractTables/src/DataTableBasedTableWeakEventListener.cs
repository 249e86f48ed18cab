/*
 * Forwards row-changed, row-deleted and column-changed events from a System.Data.DataTable to a
 * DataTableBasedTable that is held only through a WeakReference. The constructor subscribes all
 * three handlers. Each handler looks up the target and forwards the event, or calls Dispose once
 * the target has been collected. Dispose removes the handlers and clears both fields, and the null
 * check lets it run more than once.
 */
using System;

namespace BriveVik.Data.AbstractTables
{
    public class DataTableBasedTableWeakEventListener : IDisposable
    {
        private WeakReference m_wrDataTable;
        private System.Data.DataTable m_dt;
        public DataTableBasedTableWeakEventListener(DataTableBasedTable dtbt, System.Data.DataTable dt)
        {
            m_dt = dt;
            // Because the target is held only weakly, the DataTable's subscriptions, which
            // reference this listener, do not keep the DataTableBasedTable reachable. The
            // DataTable is held strongly so the handlers can be removed later.
            m_wrDataTable = new WeakReference(dtbt);
            m_dt.RowChanged += new System.Data.DataRowChangeEventHandler(RowChanged);
            m_dt.RowDeleted += new System.Data.DataRowChangeEventHandler(RowDeleted);
            m_dt.ColumnChanged += new System.Data.DataColumnChangeEventHandler(ColumnChanged);
        }
        ~DataTableBasedTableWeakEventListener()
        {
        }
        public void Dispose()
        {
            if (m_dt != null)
            {
                // A newly built delegate still removes the earlier subscription, because delegates
                // compare equal when their target and method match.
                m_dt.RowChanged -= new System.Data.DataRowChangeEventHandler(RowChanged);
                m_dt.RowDeleted -= new System.Data.DataRowChangeEventHandler(RowDeleted);
                m_dt.ColumnChanged -= new System.Data.DataColumnChangeEventHandler(ColumnChanged);
            }
            m_dt = null;
            m_wrDataTable = null;
        }
        private DataTableBasedTable DataTableBasedTable
        {
            get
            {
                // Target can still be null if collection happens after IsAlive is checked. The
                // cast then yields null, which every handler tests for.
                if (m_wrDataTable == null || !m_wrDataTable.IsAlive)
                {
                    return null;
                }
                else
                {
                    return (DataTableBasedTable)m_wrDataTable.Target;
                }
            }
        }
        private void RowDeleted(object sender, System.Data.DataRowChangeEventArgs e)
        {
            DataTableBasedTable dtbt = this.DataTableBasedTable;
            if (dtbt != null)
            {
                dtbt.m_table_RowDeleted(sender, e);
            }
            else
            {
                // The target has been collected, so the listener unsubscribes itself instead of
                // forwarding.
                this.Dispose();
            }
        }
        private void RowChanged(object sender, System.Data.DataRowChangeEventArgs e)
        {
            DataTableBasedTable dtbt = this.DataTableBasedTable;
            if (dtbt != null)
            {
                dtbt.m_table_RowChanged(sender, e);
            }
            else
            {
                this.Dispose();
            }
        }
        private void ColumnChanged(object sender, System.Data.DataColumnChangeEventArgs e)
        {
            DataTableBasedTable dtbt = this.DataTableBasedTable;
            if (dtbt != null)
            {
                dtbt.m_table_ColumnChanged(sender, e);
            }
            else
            {
                this.Dispose();
            }
        }
    }
}
