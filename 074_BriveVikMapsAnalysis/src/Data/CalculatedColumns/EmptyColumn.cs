/*
 * Supplies a read-only calculated column whose every cell is DBNull, with a declared column type
 * but no data.
 */
using BriveVik.Data.Common.Columns;
using System;

namespace BriveVik.Maps.Analysis.Data.CalculatedColumns
{
    /// <summary>
    /// company-spezifische berechnete Spalte, die nur leere Werte (DBNull) enthält
    /// </summary>
    class EmptyColumn : CalculatedColumn
    {


        public EmptyColumn(string columnName, string columnCaption, Type columnType) : base(columnName, columnCaption, columnType)
        {

        }

        /// <summary>
        /// Without a caption, the shared TextFehler resource is used.
        /// </summary>
        public EmptyColumn(string columnName, Type columnType) : this(columnName, BriveVik.Common.Resources.TextFehler, columnType)
        { }

        private class EmptyColumnPropertyDescriptor : CalculatedColumn.CalculatedColumnPropertyDescriptor
        {
            public EmptyColumnPropertyDescriptor(EmptyColumn column, Type rowType) : base(column, rowType)
            {
            }

            /// <summary>
            /// Returns DBNull for each row, whatever the declared column type is.
            /// </summary>
            protected override object GetCalculatedValue(object row)
            {
                return DBNull.Value;
            }

            /// <summary>
            /// Cells cannot be written; any attempt throws.
            /// </summary>
            protected override void SetCalculatedValue(object row, object value)
            {
                throw new NotSupportedException();
            }
        }

        protected override CalculatedColumn.CalculatedColumnPropertyDescriptor CreateCalculatedColumnPropertyDescriptor()
        {
            return new EmptyColumnPropertyDescriptor(this, DataType);
        }
    }
}
