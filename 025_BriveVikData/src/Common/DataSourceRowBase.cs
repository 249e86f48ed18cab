/*
 * A base row holding its source and indexes, with indexers that read a cell by delegating to the
 * matching Column.
 */
using System;

namespace BriveVik.Data.Common
{
    public abstract class DataSourceRowBase
    {
        #region Constructors

        /// <summary>
        /// Throws for a null source; RowIndex is not set here and stays 0 until assigned.
        /// </summary>
        protected DataSourceRowBase(IDataSource dataSource, int internalRowIndex)
        {
            if (dataSource == null)
            {
                throw new ArgumentNullException("DataSource");
            }
            this.DataSource = dataSource;
            this.InternalRowIndex = internalRowIndex;
        }

        #endregion

        #region Public Properties

        public IDataSource DataSource { get; protected set; }
        public int RowIndex { get; protected internal set; }
        public int InternalRowIndex { get; protected internal set; }


        public object this[int colIndex]
        {
            // Looks up the column in the source's collection, then lets that column read its value
            // for this row.
            get { return Columns[colIndex][this]; }
        }

        public object this[string colName]
        {
            get { return Columns[colName][this]; }
        }

        public object this[Column col]
        {
            get { return col[this]; }
        }

        public ColumnCollection Columns
        {
            get { return DataSource.Columns; }
        }
        #endregion
    }
}
