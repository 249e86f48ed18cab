/*
 * Column of a joined data source that takes its values from either the left or the right inner
 * list, chosen by Source. The inner column is resolved lazily by InnerColumnName in the chosen
 * list and then cached. The property descriptor unwraps each joined row to the matching inner row
 * and remembers the last value and error for each row object. Source is saved and read as an XML
 * attribute.
 */
using System;
using System.ComponentModel;
using System.Xml;
using BriveVik.Common.Xml;

namespace BriveVik.Data.Common.Specialized
{
    public class JoinedColumn :
      Column
    {
        protected JoinedColumnSource _Source;

        public JoinedColumn()
            : base()
        {
        }

        public JoinedColumn(Column innerColumn, JoinedColumnSource source)
            : base(innerColumn)
        {
            Source = source;
        }

        protected override void InitDefaults()
        {
            base.InitDefaults(); 
            HasIdentity = true;
            HasSettings = true;
        }

        public JoinedColumnSource Source
        {
            get
            {
                return _Source;
            }

            set
            {
                // Assigning the current side does nothing. Otherwise the column and its property
                // descriptor are reset before the new side is stored.
                if (_Source == value)
                    return;
                Reset();
                ResetPropertyDescriptor();
                _Source = value;
            }
        }

        public override Column InnerColumn
        {
            get
            {
                // Requires the data source to be a JoinedDataSource. While m_InnerColumn stays
                // null, the lookup runs again on each access.
                if (m_InnerColumn == null)
                {
                    IDataSource dataSource = null;

                    if (Source == JoinedColumnSource.Left)
                    {
                        dataSource = (IDataSource)((JoinedDataSource)this.DataSource).LeftInnerList;
                    }
                    else
                    {
                        dataSource = (IDataSource)((JoinedDataSource)this.DataSource).RightInnerList;
                    }
                    if (dataSource != null)
                    {
                        m_InnerColumn = ((IColumnCollection)dataSource).Columns[InnerColumnName];
                    }
                }
                return m_InnerColumn;
            }
        }

        protected internal override PropertyDescriptor InnerPropertyDescriptor
        {
            get
            {
                // Returns null when the inner column is this column or shares its descriptor, so
                // the column never reports its own descriptor as its inner one.
                Column innerColumn = InnerColumn;
                if (innerColumn == this)
                {
                    return null;
                }
                else if (innerColumn != null)
                {

                    if (PropertyDescriptor == innerColumn.PropertyDescriptor)
                        return null;
                    else
                        return innerColumn.PropertyDescriptor;
                }
                return null;
            }
        }

        protected override ColumnPropertyDescriptor CreatePropertyDescriptor()
        {
            // No descriptor exists until the column is attached to a data source.
            if (m_DataSource == null)
                return null;
            return new JoinedColumnPropertyDescriptor(this, RowType);
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

            // The current Source is the fallback when the attribute is absent, and the assignment
            // goes through the setter, which may reset the column.
            Source = (JoinedColumnSource)helper.GetAttribute("Source", Source);

            helper.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

            helper.WriteAttributeString("Source", Source);

            helper.WriteBaseClass(base.WriteXml);
        }

        public class JoinedColumnPropertyDescriptor :
          ColumnPropertyDescriptor
        {
            /// <summary>
            /// These are single-entry caches keyed by row reference. A repeated request for the
            /// same row returns the stored result without calling the base, so a changed value on
            /// that row is seen only after Reset.
            /// </summary>
            private string _LastError;

            private object _LastValue;
            private object _LastValueRow;
            private object _LastErrorRow;

            protected internal JoinedColumnPropertyDescriptor(
                JoinedColumn column,
              Type rowType)
            : base(column, rowType)
            {
            }

            public JoinedColumnSource Source
            {
                get
                {
                    return ((JoinedColumn)Column).Source;
                }
            }

            protected override object GetBaseComponent(object component)
            {
                // Components that are not joined rows yield null. Other components yield the left
                // or right inner row according to Source.
                JoinedDataSource.JoinedDataRow row = base.GetBaseComponent(component) as JoinedDataSource.JoinedDataRow;
                if (row == null)
                    return null;
                if (Source == JoinedColumnSource.Left)
                {
                    return row.LeftInnerRow;
                }
                return row.RightInnerRow;
            }

            /// <summary>
            /// The component is ignored and the inner column's descriptor is cached. A null result
            /// is not cached, so the lookup runs again on the next call.
            /// </summary>
            public override PropertyDescriptor GetBasePropertyDescriptor(object component)
            {
                if (m_BasePropertyDescriptor == null)
                {
                    Column innerColumn = Column.InnerColumn;
                    m_BasePropertyDescriptor = innerColumn == null ? null : innerColumn.PropertyDescriptor;
                }

                return m_BasePropertyDescriptor;
            }

            public override void Reset()
            {
                _LastError = null;
                _LastErrorRow = null;
                _LastValue = null;
                _LastValueRow = null;
                base.Reset();
            }

            public override string GetError(object component)
            {
                if (_LastErrorRow == component)
                    return _LastError;
                _LastError = base.GetError(component);
                _LastErrorRow = component;
                return _LastError;
            }

            public override object GetValue(object component)
            {
                if (_LastValueRow == component)
                    return _LastValue;
                _LastValue = base.GetValue(component);
                _LastValueRow = component;
                return _LastValue;
            }
        }
    }
}
