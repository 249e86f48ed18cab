/*
 * FilteredTableEntry pairs a data source component with the name of a column to filter on. Only
 * the data source's name and the column name are serialized, so after reading, CheckDataSource
 * must be called with a navigator to resolve the name back to a component.
 * FilteredTablesCollection keeps these entries as a collection that is enumerable but read-only
 * from outside. Its Add and Clear methods raise Changing before the mutation and Changed after it.
 * WriteXml writes the base class data first, then the entries without type information.
 */
using System;
using System.Collections.Generic;
using BriveVik.Data.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using System.Xml.Serialization;
using System.Xml;
using BriveVik.Common.Serialization;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers.Internal {
    public class FilteredTableEntry : IXmlSerializable {
        public FilteredTableEntry() {
        }

        /// <summary>
        /// The name is captured now so the entry can be serialized; a null data source leaves
        /// DataSourceName null.
        /// </summary>
        public FilteredTableEntry(ILTComponent dataSource, string filterColumnName) {
            DataSource = dataSource;
            FilterColumnName = filterColumnName;
            var ds = DataSource;
            if( ds != null) {
                DataSourceName = ds.Name;
            }
        }
        
        public string DataSourceName {
            get;
            private set;
        }

        public ILTComponent DataSource {
            get;
            private set;
        }

        public string FilterColumnName {
            get;
            private set;
        }

        /// <summary>
        /// An entry without a name keeps its current DataSource; otherwise DataSource is replaced
        /// by whatever FindNamedObject returns for that name.
        /// </summary>
        public void CheckDataSource(Common.Hierarchy.IObjectNavigator nav) {
            if (DataSourceName == null) {
                return;
            }
            DataSource = nav.FindNamedObject(DataSourceName);
        }

        public System.Xml.Schema.XmlSchema GetSchema() {
            return null;
        }

        public void ReadXml(XmlReader reader) {
            var helper = new LTXmlReaderHelper(reader);
            // Current values serve as defaults, so a missing attribute leaves that property
            // unchanged.
            DataSourceName = helper.GetAttribute("DataSourceName", DataSourceName);
            FilterColumnName = helper.GetAttribute("FilterColumnName", FilterColumnName);
            helper.ReadElements();
        }

        public void WriteXml(XmlWriter writer) {
            var helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString("DataSourceName", DataSourceName);
            helper.WriteAttributeString("FilterColumnName", FilterColumnName);
            helper.WriteBaseClass();
        }
    }
    
    public partial class FilteredTablesCollection: IReadOnlyCollection<FilteredTableEntry>, IXmlSerializable  {
        /// <summary>
        /// The owning controller, given at construction through an internal constructor, so
        /// collections can only be created inside this assembly.
        /// </summary>
        InseldarstellungIterationController m_parent;
        SerializableList<FilteredTableEntry> m_entries = new SerializableList<FilteredTableEntry>();
        
        internal FilteredTablesCollection(InseldarstellungIterationController parent) {
            m_parent = parent;
        }

        public event EventHandler Changing;
        public event EventHandler Changed;

        private void RaiseChanging() {
            if( Changing != null ) {
                Changing(this, EventArgs.Empty);
            }
        }

        private void RaiseChanged() {
            if( Changed != null ) {
                Changed(this, EventArgs.Empty);
            }
        }

        public int Count {
            get {
                return m_entries.Count;
            }
        }

        public void Clear() {
            // Changing fires before the list is touched, so handlers still see the old entries;
            // both events fire even if the list is already empty.
            RaiseChanging();
            m_entries.Clear();
            RaiseChanged();
        }

        public void Add(ILTComponent dataSource,string filterColumnName) {
            RaiseChanging();
            m_entries.Add( new FilteredTableEntry(dataSource, filterColumnName));
            RaiseChanged();
        }

        public IEnumerator<FilteredTableEntry> GetEnumerator() {
            return m_entries.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return m_entries.GetEnumerator();
        }

        public System.Xml.Schema.XmlSchema GetSchema() {
            return null;
        }

        public void WriteXml(XmlWriter writer) {
            var helper = new LTXmlWriterHelper(writer);
            helper.WriteBaseClass();
            // OmitType writes the entries without type information, so every element is a
            // FilteredTableEntry.
            helper.Write("Entries", m_entries, LTXmlWriterHelper.WriteOptions.OmitType());
        }
    }
}
