using System;

namespace BriveVik.Data.Common.Columns.Expression
{
    /// <summary>
    /// Base of the columns whose values come from a scripting expression. The expression text is
    /// kept here; deriving classes compile and evaluate it.
    /// </summary>
    public abstract class ExpressionColumnBase : CalculatedColumn
    {
        private string m_Expression;

        protected ExpressionColumnBase()
            : base(null, null, typeof(object))
        {
        }

        protected ExpressionColumnBase(DataSourceBase dataSource)
            : this()
        {
            if (dataSource != null)
                DataSource = dataSource;
        }

        protected ExpressionColumnBase(string caption, Type dataType)
            : base(caption, dataType)
        {
        }

        protected ExpressionColumnBase(string columnName, string columnCaption, Type dataType)
            : base(columnName, columnCaption, dataType)
        {
        }

        /// <summary>
        /// The expression; a change drops the cached values of the column.
        /// </summary>
        public virtual string Expression
        {
            get { return m_Expression; }
            set
            {
                if (m_Expression == value)
                    return;
                m_Expression = value;
                OnExpressionChanged();
            }
        }

        /// <summary>
        /// When set, verifying the expression may also give the column the type converter that
        /// fits the result type (used when the definition names no format of its own).
        /// </summary>
        public bool InitializeTypeConverterOnVerify { get; set; }

        /// <summary>
        /// Compiles the expression and throws when it has an error; deriving classes do the work.
        /// </summary>
        public abstract void VerifyExpression();

        protected virtual void OnExpressionChanged()
        {
            Reset();
            FirePropertyChanged();
        }
    }
}
