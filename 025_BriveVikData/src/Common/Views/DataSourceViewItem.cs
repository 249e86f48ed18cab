using System;
using System.Collections.Generic;
using System.Xml;
using BriveVik.Common.Xml;

namespace BriveVik.Data.Common.Views
{
    /// <summary>
    /// Root item of a view: its data source shows the rows of the item below (SourceItem, a table,
    /// a join or a union) through the view's own columns. The columns are kept with the data source
    /// and saved with the item; binding to the inner rows happens on the first GetDataSource after
    /// a Reset.
    /// </summary>
    public class DataSourceViewItem : ViewItem
    {
        private IViewItem m_SourceItem;
        private DataSource m_DataSource;
        private int m_nInGetDataSource;
        private string m_FilterExpression;

        public DataSourceViewItem()
        {
            m_DataSource = new ViewDataSource();
        }

        public DataSourceViewItem(IViewItem sourceItem)
            : this()
        {
            SourceItem = sourceItem;
        }

        /// <summary>
        /// The item whose rows this view shows.
        /// </summary>
        public IViewItem SourceItem
        {
            get { return m_SourceItem; }
            set
            {
                if (m_SourceItem == value)
                    return;
                if (m_SourceItem != null)
                {
                    m_SourceItem.Parent = null;
                    m_SourceItem.View = null;
                }
                m_SourceItem = value;
                if (m_SourceItem != null)
                {
                    m_SourceItem.Parent = this;
                    m_SourceItem.View = View;
                }
                Reset();
            }
        }

        /// <summary>
        /// The view's data source; derived items put a specialised one here (for example an
        /// aggregating one).
        /// </summary>
        public DataSource DataSource
        {
            get { return m_DataSource; }
            set
            {
                m_DataSource = value;
                Reset();
            }
        }

        /// <summary>
        /// Filter of the view's rows; applied to the data source whenever it is bound.
        /// </summary>
        public string FilterExpression
        {
            get { return m_FilterExpression; }
            set
            {
                m_FilterExpression = value;
                if (m_DataSource != null && m_DataSource.InnerDataSource != null)
                    m_DataSource.FilterExpression = value;
            }
        }

        public override IEnumerable<IViewItem> Children
        {
            get
            {
                if (m_SourceItem != null)
                    yield return m_SourceItem;
            }
        }

        public override object GetDataSource()
        {
            // A reentrant call means the view graph contains a cycle through this item.
            if (m_nInGetDataSource > 0) throw new InvalidOperationException("Zirkelbezug vorhanden.");
            m_nInGetDataSource++;
            try
            {
                if (m_DataSource == null)
                    return null;
                var view = m_DataSource as IViewProperty;
                if (view != null && view.View == null)
                    view.View = View;
                if (m_DataSource.InnerDataSource == null && m_SourceItem != null)
                {
                    m_DataSource.SetDataSource(m_SourceItem.GetDataSource());
                    if (!string.IsNullOrEmpty(m_FilterExpression))
                        m_DataSource.FilterExpression = m_FilterExpression;
                }
                return m_DataSource;
            }
            finally
            {
                m_nInGetDataSource--;
            }
        }

        /// <summary>
        /// Unbinds the data source from the inner rows (the columns stay); the next GetDataSource
        /// binds it again.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            if (m_DataSource != null && m_DataSource.InnerDataSource != null)
                m_DataSource.SetDataSource(null);
        }

        public override SourceItem FindSourceItemForColumn(string columnName)
        {
            return m_SourceItem?.FindSourceItemForColumn(columnName);
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper xml = new LTXmlReaderHelper(reader);
            m_FilterExpression = xml.GetAttribute("FilterExpression", m_FilterExpression);
            xml.ReadElements(base.ReadXml);
            SourceItem = (IViewItem)xml.Read("SourceItem", SourceItem);
            m_DataSource = (DataSource)xml.Read("DataSource", m_DataSource);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper xml = new LTXmlWriterHelper(writer);
            if (!string.IsNullOrEmpty(m_FilterExpression))
                xml.WriteAttributeString("FilterExpression", m_FilterExpression);
            xml.WriteBaseClass(base.WriteXml);
            xml.Write("SourceItem", SourceItem, null);
            // The columns are written without rows: the data source is unbound first.
            Reset();
            xml.Write("DataSource", m_DataSource, null);
        }

        public override void Dispose()
        {
            if (m_SourceItem != null)
            {
                m_SourceItem.Dispose();
                m_SourceItem = null;
            }
            if (m_DataSource != null)
            {
                m_DataSource.Dispose();
                m_DataSource = null;
            }
            base.Dispose();
        }
    }
}
