/*
 * Derives iteration steps from the distinct values of one column of the data source. The step
 * count is the number of distinct values, and step n filters that column for equality with the nth
 * distinct value, compared by LTGeneralKeyComparer. Each call computes the distinct values again,
 * so indices match across GetCount, GetFilterExpression and GetDescription only while the column's
 * content and order stay unchanged. A null data source or an unknown column name gives a count of
 * 0, an empty description and IsValid false.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Scripting;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Comparison;
using BriveVik.Common.Xml;
using BriveVik.Common.Logging;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers.Internal;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers.FilterValueCollections {
    class MerkmalValueCollection : DataFilterIterationController.IFilterValueCollection {
        private string m_filteredDataSourceColumnName;

        public int GetCount(IDataSource dataSource) {
            var column = GetIteratedColumn(dataSource);
            if( column == null ) {
                return 0;
            }
            // Values equal under LTGeneralKeyComparer count once, so a column holding "A", "B",
            // "A" yields 2 steps.
            var n = ExtensionMethodsCommon.Distinct<object>(column, LTGeneralKeyComparer.Instance).Count();
            return n;
        }

        private object GetFilterValue(IDataSource dataSource, int n) {
            var column = GetIteratedColumn(dataSource);
            if( column == null ) {
                return null;
            }
            // ElementAt throws when n is not below the distinct count, so n must come from the
            // range given by GetCount.
            var v = ExtensionMethodsCommon.Distinct<object>(column, LTGeneralKeyComparer.Instance).ElementAt(n);
            return v;
        }

        public String GetFilterExpression(IDataSource dataSource, int n) {
            var value = GetFilterValue(dataSource, n);
            // The weak-equality flag is true, so TableFilter builds the Like-based equals form; a
            // null or empty value becomes an IsEmpty test instead.
            return TableFilter.GetEqualsFilterExpression(dataSource, FilteredDataSourceColumnName, value, true);
        }

        private Column GetIteratedColumn(IDataSource dataSource) {
            if( dataSource == null )
                return null;
            // Looked up by name on each call, so renaming the column or changing the data source
            // takes effect at once.
            return dataSource.Columns[FilteredDataSourceColumnName];
        }

        public bool IsValid(IDataSource dataSource) {
            return GetIteratedColumn(dataSource) != null;
        }

        public String GetDescription(IDataSource dataSource, int n) {
            var column = GetIteratedColumn(dataSource);
            if( column == null ) {
                return string.Empty;
            }
            var value = GetFilterValue(dataSource, n);
            // The column's TypeConverter, when present, formats the value for display; for
            // example, caption "Region" and value "Nord" give "Region=Nord".
            if( column.TypeConverter != null ) {
                value = column.TypeConverter.ConvertToString(value);
            }
            return string.Format("{0}={1}", column.Caption, value);
        }

        public string FilteredDataSourceColumnName {
            get {
                return m_filteredDataSourceColumnName;
            }
            set {
                m_filteredDataSourceColumnName = value;
            }
        }

        public System.Xml.Schema.XmlSchema GetSchema() {
            return null;
        }

        public void ReadXml(XmlReader reader) {
            var helper = new LTXmlReaderHelper(reader);
            // The current name is passed as the default, so a missing attribute leaves it
            // unchanged.
            this.FilteredDataSourceColumnName = helper.GetAttribute("FilteredDataSourceColumnName", this.FilteredDataSourceColumnName);
            helper.ReadElements();
        }

        public void WriteXml(XmlWriter writer) {
            var helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString("FilteredDataSourceColumnName", this.FilteredDataSourceColumnName);
            helper.WriteBaseClass();
        }
    }
}
