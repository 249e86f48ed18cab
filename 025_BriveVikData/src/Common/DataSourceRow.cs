/*
 * A row of a DataSourceBase that forwards internal row lookups to its source and lazily caches the
 * underlying row object.
 */
using System;
using System.Collections;
using System.Diagnostics;

namespace BriveVik.Data.Common
{
    [DebuggerDisplay("DataSource={DataSource.Name}, Index={RowIndex}, Type={GetType()}")]
    public class DataSourceRow : DataSourceRowBase
    {
        object m_InnerRow;

        public DataSourceRow(IDataSource dataSource, int internalRowIndex) :
            base(dataSource, internalRowIndex)
        {
        }

        /// <summary>
        /// Casts the base source on each read, so a row built on an IDataSource that isn't a
        /// DataSourceBase throws InvalidCastException here.
        /// </summary>
        public new DataSourceBase DataSource
        {
            get { return (DataSourceBase)base.DataSource; }
            protected set { base.DataSource = value; }
        }

        protected internal int InternalCount
        {
            get { return DataSource.InternalCount; }
        }
        protected internal object InternalRow(int index)
        {
            return DataSource.InternalRow(index);
        }
        protected internal IEnumerable InternalRows
        {
            get { return DataSource.InternalRows; }
        }
        /// <summary>
        /// Returns the row index of an outer row, as computed by the source's RowIndexFromRow.
        /// </summary>
        protected internal int RowIndexFormRow(object outerRow)
        {
            return DataSource.RowIndexFromRow(outerRow);
        }
        protected internal object InternalRowFromRow(object outerRow)
        {
            return DataSource.InternalRowFromRow(outerRow);
        }
        protected internal int InternalRowIndexFromRow(object outerRow)
        {
            return DataSource.InternalRowIndexFromRow(outerRow);
        }

        /// <summary>
        /// The inner row is fetched by InternalRowIndex on first read and kept; a null result is
        /// not cached, so the lookup repeats.
        /// </summary>
        public virtual object InnerRow
        {
            get
            {
                if (m_InnerRow == null)
                {
                    m_InnerRow = InternalRow(InternalRowIndex);
                }
                return m_InnerRow;
            }
        }
    }
}
