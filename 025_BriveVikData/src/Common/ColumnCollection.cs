/*
 * Holds the columns of one data source and keeps each column's owner in step with its membership.
 * Adding or inserting a column binds it to the owning data source and rebuilds that source's
 * property descriptors. Removing a column unbinds it and rebuilds them the same way. Name lookups
 * go through a dictionary cache, which is emptied whenever a column is attached or detached.
 * Column change notifications are raised again through ItemChanged, and several lazy views filter
 * the list by the Visible and Hidden flags.
 */
using BriveVik.Common.ComponentModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace BriveVik.Data.Common
{
    public class ColumnCollection : LTComponentCollectionGeneric<Column>
    {
        /// <summary>
        /// Caches name lookups. Index fills it on the first request for a name, and Reset empties
        /// it.
        /// </summary>
        Dictionary<string, Column> _ColumnDictionary = new Dictionary<string, Column>();


        internal ColumnCollection(DataSourceBase dataSource)
            :
            base(dataSource)
        {

        }

        public override Column this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                {
                    return null;
                }
                return this.Index(name);
            }
        }

        protected Column Index(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            // Example: the first lookup of "Price" misses here, asks the base indexer and stores
            // its answer, and a second lookup returns the stored column directly. Whatever the
            // base indexer returns is stored, null included, so a missing name keeps answering
            // null until Reset clears the cache.
            Column column = null;
            if (_ColumnDictionary.TryGetValue(name, out column))
            {
                return column;
            }
            column = base[name];
            _ColumnDictionary.Add(name, column);
            return column;
        }

        /// <summary>
        /// Optionally resets every column, then always empties the name cache. An exception from
        /// any column's Reset is swallowed and skips the remaining columns, but the cache is still
        /// cleared.
        /// </summary>
        public void Reset(bool doResetColumns)
        {
            if (doResetColumns)
            {
                try
                {
                    foreach (Column column in this.m_liste)
                    {
                        column.Reset();
                    }
                }
                catch
                {

                }
            }
            this._ColumnDictionary.Clear();
        }


        /// <summary>
        /// Runs before a column enters the list. A column owned by another data source is refused.
        /// A column owned by this container or by none is bound to it, and the container's
        /// descriptors are rebuilt.
        /// </summary>
        private void BeforeAddColumn(Column node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("113015062012: node");
            }

            if (node.DataSource != null && node.DataSource != this.m_Container)
            {
                throw new ArgumentException("112915062012: Diese spalte gehört schon zu einer DataSource");
            }
            node.DataSource = (DataSourceBase)this.m_Container;
            ((DataSourceBase)this.m_Container).ResetPropertyDescriptorCollection();
        }
        public override void Add(Column node)
        {
            this.BeforeAddColumn(node);
            base.Add(node);
        }
        public override void InsertAt(int index, Column node)
        {
            this.BeforeAddColumn(node);
            base.InsertAt(index, node);
        }

        /// <summary>
        /// The column is unbound and the descriptors rebuilt only when the base removal succeeded,
        /// so a column that is not in the list is left untouched.
        /// </summary>
        public override bool Remove(Column node)
        {
            bool result = base.Remove(node);
            if (result)
            {
                node.DataSource = null;
                ((DataSourceBase)this.m_Container).ResetPropertyDescriptorCollection();
            }
            return result;
        }

        /// <summary>
        /// Resolves the name through the cached indexer, so an unknown, null or empty name returns
        /// false.
        /// </summary>
        public bool Remove(string columnName)
        {
            Column column = this[columnName];
            if (column == null)
            {
                return false;
            }
            return this.Remove(column);
        }

        /// <summary>
        /// Resets all columns and drops cached lookups before subscribing to the new column's
        /// Changed event.
        /// </summary>
        protected override void AttachItem(Column c)
        {
            base.AttachItem(c);
            if (c != null)
            {
                this.Reset(true);
                c.Changed += new LTComponentChangedEventHandler(this.Column_Changed);
            }
        }

        /// <summary>
        /// Unsubscribes first, then resets all columns and clears the cache, mirroring AttachItem.
        /// </summary>
        protected override void DetachItem(Column c)
        {
            base.DetachItem(c);
            if (c != null)
            {
                c.Changed -= new LTComponentChangedEventHandler(this.Column_Changed);
                this.Reset(true);
            }
        }

        public event LTComponentChangedEventHandler ItemChanged;

        /// <summary>
        /// Lazily yields only columns that are Visible and not Hidden, the same filter as
        /// ColumnsVisible.
        /// </summary>
        public IEnumerable<Column> VisibleColumns
        {
            get
            {
                foreach (Column item in this)
                {
                    if (false == item.Visible)
                    {
                        continue;
                    }
                    if (item.Hidden)
                    {
                        continue;
                    }

                    yield return item;
                }
                yield break;
            }
        }
        public IEnumerable<Column> ColumnsNotHidden
        {
            get
            {
                foreach (Column item in this)
                {
                    if (item.Hidden)
                    {
                        continue;
                    }

                    yield return item;
                }
                yield break;
            }
        }
        public IEnumerable<Column> ColumnsVisible
        {
            get
            {
                foreach (Column item in this)
                {
                    if (!item.Visible)
                    {
                        continue;
                    }
                    if (item.Hidden)
                    {
                        continue;
                    }

                    yield return item;
                }
                yield break;
            }
        }
        /// <summary>
        /// Uses the ColumnsVisible filter but yields each column's PropertyDescriptor instead of
        /// the column.
        /// </summary>
        public IEnumerable<ColumnPropertyDescriptor> VisiblePropertyDescriptors
        {
            get
            {
                foreach (Column column in this)
                {
                    if (!column.Visible)
                    {
                        continue;
                    }
                    if (column.Hidden)
                    {
                        continue;
                    }
                    yield return column.PropertyDescriptor;
                }
                yield break;
            }
        }

        /// <summary>
        /// Yields one entry per column: its InnerMostColumn when that is set, otherwise the column
        /// itself.
        /// </summary>
        public IEnumerable<Column> InnerMostColumns
        {
            get
            {
                foreach (Column item in this)
                {
                    Column r = item.InnerMostColumn;
                    yield return (r != null) ? r : item;

                }
                yield break;
            }
        }


        /// <summary>
        /// Forwards each subscribed column's Changed event to ItemChanged and keeps the original
        /// sender.
        /// </summary>
        void Column_Changed(object sender, LTComponentChangedEventArgs e)
        {
            if (this.ItemChanged != null)
            {
                this.ItemChanged(sender, e);
            }
        }

        /// <summary>
        /// Does a linear scan with exact, case-sensitive comparison against each InnerColumnName.
        /// </summary>
        public bool ContainsInnerColumnName(string innerColumnName)
        {
            if (string.IsNullOrEmpty(innerColumnName))
            {
                return false;
            }

            foreach (Column item in this)
            {
                if (item.InnerColumnName == innerColumnName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same scan as ContainsInnerColumnName and returns the first match or null.
        /// </summary>
        public Column GetByInnerColumnName(string innerColumnName)
        {
            if (string.IsNullOrEmpty(innerColumnName))
            {
                return null;
            }

            foreach (Column item in this)
            {
                if (item.InnerColumnName == innerColumnName)
                {
                    return item;
                }
            }
            return null;
        }

        public override void ReadXml(XmlReader reader)
        {
            using (BriveVik.Common.Xml.LTXmlReaderHelper readerHelper = new BriveVik.Common.Xml.LTXmlReaderHelper(reader))
            {
                readerHelper.ReadElements(base.ReadXml);
            }

            // After reading, binds every listed column to the owning data source, without the
            // ownership check or descriptor rebuild done in BeforeAddColumn.
            foreach (Column column in this.m_liste)
            {
                column.DataSource = (DataSourceBase)this.m_Container;
            }
        }

    }
}
