/*
 * Holds a document's data sources as a typed component collection. It accepts only the three EM
 * data source types and AggregatedViewDataSource. Callers can look up EM sources by the table name
 * of their data provider. Both Add overloads end in the type-checking override, so every insertion
 * goes through the same filter.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using BriveVik.Data.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Analysis;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Common.Interfaces;
using BriveVik.Data.Common.Indexing;
using BriveVik.Data.Common.Views;
using static BriveVik.Data.Common.DataSourceBase;

namespace BriveVik.Easymap.App.DataManager {
    public class EMDataSourceCollection : LTComponentCollection, IEnumerable<DataSource> {

        public EMDataSourceCollection(ILTContainer container) : base(container) {
        }

        public DataSource this[int i] {
            get { return (DataSource)base[i]; }
        }

        public DataSource this[string Name] {
            get { return (DataSource)base[Name]; }
        }

        /// <summary>
        /// Silently ignores a null node or one whose Count is negative. Otherwise the cast to
        /// ILTComponent routes the call to the type-checking override below.
        /// </summary>
        public void Add(DataSource node) {

            if (node == null) return;
            int count = node.Count;
            if (count < 0) return;

            Add((ILTComponent)node);
        }

        public override void Add(ILTComponent node) {
            // Any other type, including other DataSource subclasses, is rejected with an
            // ArgumentException before reaching the base collection.
            if (!(node is EMDataSource) && !(node is EMDependentDataSource) && !(node is EMAggregatedDataSource) && !(node is AggregatedViewDataSource))
                throw new ArgumentException("Keine EMDataSource");

            base.Add(node);
        }

        /// <summary>
        /// Returns a new list, which is empty when nothing matches. Only EMDataSource entries with
        /// a provider whose TableName equals name are added, so a null name never matches.
        /// </summary>
        public IEnumerable<EMDataSource> FindByTableName(string name) {
            List<EMDataSource> found = new List<EMDataSource>();
            foreach (DataSource source in m_liste) {
                if (source is EMDataSource) {
                    EMDataSource s = (EMDataSource)source;
                    if (s.DataProvider != null && s!=null) {
                        if (s.DataProvider.TableName != null && s.DataProvider.TableName == name)
                            found.Add(s);
                    }
                }
            }
            return found;
        }

        public IEnumerator<DataSource> GetEnumerator() {
            foreach (DataSource ds in m_liste) {
                yield return ds;
            }
        }
    }
}
