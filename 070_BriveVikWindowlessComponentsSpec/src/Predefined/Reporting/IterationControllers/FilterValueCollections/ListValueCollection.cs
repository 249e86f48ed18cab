/*
 * Supplies iteration steps from a fixed list of filter expression strings, one step per index,
 * each with an optional custom description. Without a custom text the description is the default
 * "n+1. Filter". customDescriptions holds only texts that differ from that default and is null
 * when there are none, so WriteXml then writes no description attributes. ReadXml replaces the
 * expressions and the descriptions entirely. The dataSource argument is accepted by every method
 * but never used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using BriveVik.Data.Common;
using BriveVik.Common.Xml;
using System.Xml;
using BriveVik.Common.Serialization;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers.FilterValueCollections {
    public class ListValueCollection : DataFilterIterationController.IFilterValueCollection {
        /// <summary>
        /// Keys are filter indices; null means every index uses its default description.
        /// </summary>
        private Dictionary<int, string> customDescriptions;
        private List<string> m_filterExpressions = new List<string>();
        
        public ListValueCollection() {
            
        }
        
        public List<string> FilterExpressions {
            get {
                return m_filterExpressions;
            }
        }
        
        public int GetCount(IDataSource dataSource) {
            return FilterExpressions.Count;
        }

        private static String GetDefaultDescription(IDataSource dataSource, int n) {
            // The index is zero-based while the text is one-based: n = 0 gives "1. Filter".
            return string.Format("{0}. Filter", n + 1);
        }

        public String GetDescription(IDataSource dataSource, int n) {
            string description;
            if(    customDescriptions != null
                && customDescriptions.TryGetValue(n, out description)) {
                return description;
            }
            return GetDefaultDescription( dataSource, n );
        }

        public String GetFilterExpression(IDataSource dataSource, int n) {
            // The index is passed straight to the list indexer, so an index outside 0..Count-1
            // throws ArgumentOutOfRangeException.
            return FilterExpressions[n];
        }

        public System.Xml.Schema.XmlSchema GetSchema() {
            return null;
        }

        public bool IsValid(IDataSource dataSource) {
            return true;
        }

        public void SetDescription(IDataSource dataSource, int n, String description) {
            // Setting the default text counts as removing an override rather than storing a custom
            // one.
            bool isDefault = object.Equals(GetDefaultDescription(dataSource, n), description);
            // For example, if index 2 holds "Nord" and "3. Filter" is set, the entry is removed,
            // and the dictionary goes back to null once it is empty.
            if( customDescriptions != null && isDefault && customDescriptions.ContainsKey(n)) {
                customDescriptions.Remove(n);
                if( customDescriptions.Count == 0 ) {
                    customDescriptions = null;
                }
                return;
            }
            // A default text with no dictionary needs no storage, so no dictionary is created for
            // it.
            if( customDescriptions == null && isDefault ) {
                return;
            }
            if( customDescriptions == null ) {
                customDescriptions = new Dictionary<int, string>();
            }
            customDescriptions[n] = description;
        }

        public void ReadXml(XmlReader reader) {
            var helper = new LTXmlReaderHelper(reader);
            var def = helper.GetAttribute("FilteredDataSourceColumnName", (string)null);
            var customDescrIndices = helper.GetAttribute("CustomDescriptionIndices", (string)null);
            var customDescrValues = helper.GetAttribute("CustomDescriptionValues", (string)null);
            helper.ReadElements();
            // Clearing before AddRange makes reading replace the expressions instead of appending
            // to them.
            FilterExpressions.Clear();
            FilterExpressions.AddRange(StringCollectionHelper.FromAttribute(def));
            // Reset first, so descriptions from earlier state do not survive a read that has no
            // description attributes.
            customDescriptions = null;
            if( customDescrIndices != null ) {
                var indices = StringCollectionHelper.FromAttribute(customDescrIndices).ToArray();
                var values = StringCollectionHelper.FromAttribute(customDescrValues).ToArray();
                // Indices and values are parallel lists matched by position, so differing lengths
                // cannot be paired. int.Parse below also throws on a non-numeric index.
                if( indices.Length != values.Length ) {
                    throw new InvalidOperationException();
                }
                customDescriptions = new Dictionary<int, string>();
                for( int i = 0; i < indices.Length; i++ ) {
                    this.customDescriptions[int.Parse(indices[i])] = values[i];
                }
            }
        }

        public void WriteXml(XmlWriter writer) {
            var helper = new LTXmlWriterHelper(writer);
            var def = StringCollectionHelper.ToAttribute(FilterExpressions);
            // The expression list is stored under the attribute name FilteredDataSourceColumnName,
            // and ReadXml reads it back from the same name.
            helper.WriteAttributeString("FilteredDataSourceColumnName", def);
            if( customDescriptions != null ) {
                // Dictionary guarantees that Values enumerates in the same order as Keys, so the
                // two attributes stay paired by position.
                var customDescrIndices = StringCollectionHelper.ToAttribute(from n in customDescriptions.Keys select n.ToString());
                helper.WriteAttributeString("CustomDescriptionIndices", customDescrIndices);
                var customDescrValues = StringCollectionHelper.ToAttribute(customDescriptions.Values);
                helper.WriteAttributeString("CustomDescriptionValues", customDescrValues);
            }
            helper.WriteBaseClass();
        }
    }
}
