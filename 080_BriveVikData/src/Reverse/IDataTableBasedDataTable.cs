using System;
using System.Data;
using BriveVik.Data.Internals;
using System.Xml.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Common;

namespace BriveVik.Data.Reverse
{
    /// <summary>
    /// Wandelt eine IDataTable in eine schreibgeschützte DataTable um. Ändert sich die IDataTable,
    /// wird die Tabelle neu gefüllt.
    /// 
    /// Die Klasse erbt von DataTable, sodass sämtliche Funktionalität einer DataTable angeboten wird.
    /// </summary>
    public class IDataTableBasedDataTable : DataTable
    {
        private IDataTable m_dt;

        public IDataTableBasedDataTable(IDataTable dt)
            : base()
        {
            m_dt = dt;
            // Every Changed event from the source triggers a complete refill.
            m_dt.Changed += new AbstractDataTableChangedEventHandler(dt_Changed);
            Fill(m_dt);
        }

        protected override void Dispose(bool disposing)
        {
            // A new delegate for the same target and method removes the earlier subscription.
            if (m_dt != null)
                m_dt.Changed -= new AbstractDataTableChangedEventHandler(dt_Changed);

            base.Dispose(disposing);
        }

        protected void Fill(IDataTable dt)
        {
            // Columns and rows are rebuilt from scratch on every fill.
            this.Columns.Clear();
            this.Rows.Clear();

            DataColumnCollection cols = dt.Columns;
            for (int i = 0; i < cols.Count; i++)
            {
                DataColumn c = new DataColumn(cols[i].ColumnName, cols[i].DataType);
                // Copied columns are read-only, so the table only mirrors the source.
                c.ReadOnly = true;
                this.Columns.Add(c);
                c.Caption = cols[i].Caption;
                PropertyCollectionCopier.CopyProperties(c.ExtendedProperties, cols[i].ExtendedProperties);
            }

            for (int r = 0; r < dt.RowCount; r++)
            {
                object[] o = new object[cols.Count];
                for (int c = 0; c < o.Length; c++)
                    o[c] = dt[r, c];

                // Rows are added in source order, so a row index here equals the row index in the
                // source.
                this.Rows.Add(o);
            }
        }

        /// <summary>
        /// Ermittelt, ob die interne IDataTable-Implementierung die Schnittstelle IObjectBoundDataTable implementiert,
        /// sodass die Funktion GetRowObject aufgerufen werden kann.
        /// </summary>
        public bool SupportsRowObject
        {
            get { return m_dt is BriveVik.Data.Special.IObjectBoundDataTable; }
        }

        /// <summary>
        /// Gibt das Objekt, das der Einzelzeile in der internen IDataTable-Implementierung zugrunde liegt.
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public object GetRowObject(int r)
        {
            // Throws NotSupportedException. Callers should check SupportsRowObject first.
            if (!(m_dt is BriveVik.Data.Special.IObjectBoundDataTable))
                throw new NotSupportedException("GetRowObject kann nur auf Tabellen, die auf einer IObjectBoundDataTable-Implementierung beruhen, aufgerufen werden.");

            BriveVik.Data.Special.IObjectBoundDataTable obj = m_dt as BriveVik.Data.Special.IObjectBoundDataTable;
            return obj.GetObjectForRow(r);
        }

         private void dt_Changed(object sender, AbstractDataTableChangedEventArgs e)
        {
            this.Fill(m_dt);
        }
    }
}
