/*
 * Supplies a calculated column that returns the same fixed value for every row. Changing that
 * value signals a list reset, so bound views re-read the column.
 */
using BriveVik.Data.Common.Columns;
using System;

namespace BriveVik.Maps.Analysis.Data.CalculatedColumns
{
    /// <summary>
    /// company-spezifische berechnete Spalte, die einen fixen Wert enthält
    /// </summary>
    class ConstantColumn : CalculatedColumn
    {
        public object ConstantValue
        {
            get
            {
                return m_constantValue;
            }

            set
            {
                // Assigning an equal value does nothing, so no needless reset is fired.
                if (object.Equals(m_constantValue, value)) return;
                m_constantValue = value;
                this.FireResetList();
            }
        }

        public ConstantColumn(string columnName, string columnCaption, Type columnType, object value) : base(columnName, columnCaption, columnType)
        {
            ConstantValue=value;
        }

        /// <summary>
        /// Uses the shared TextFehler resource as the caption when none is given.
        /// </summary>
        public ConstantColumn(string columnName, Type columnType, object value) : this(columnName, BriveVik.Common.Resources.TextFehler, columnType,value)
        { }

        private class ConstantColumnPropertyDescriptor : CalculatedColumn.CalculatedColumnPropertyDescriptor
        {
            public ConstantColumnPropertyDescriptor(ConstantColumn column, Type rowType) : base(column, rowType)
            {
            }

            /// <summary>
            /// The row is ignored; every row yields the current ConstantValue.
            /// </summary>
            protected override object GetCalculatedValue(object row)
            {
                return ((ConstantColumn)Column).ConstantValue;
            }

            /// <summary>
            /// The column is read-only; writing a cell throws.
            /// </summary>
            protected override void SetCalculatedValue(object row, object value)
            {
                throw new NotSupportedException();
            }
        }

        protected override CalculatedColumn.CalculatedColumnPropertyDescriptor CreateCalculatedColumnPropertyDescriptor()
        {
            return new ConstantColumnPropertyDescriptor(this, DataType);
        }


        private object m_constantValue;
    }
}
