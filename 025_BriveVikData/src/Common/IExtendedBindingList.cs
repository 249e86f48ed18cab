/*
 * Extends IBindingList with column indexes, key lookups, a filter expression, a filter row, a
 * remove commit and status flags, and raises extended change events through IExtendedListChanged.
 */
using BriveVik.Data.Common.Indexing;
using System;
using System.ComponentModel;

namespace BriveVik.Data.Common
{
    public interface IExtendedBindingList : IBindingList, IExtendedListChanged
    {
        /// <summary>
        /// The index type passed here is the same kind of Type that the Find and FindAny overloads
        /// take.
        /// </summary>
        void AddIndex(PropertyDescriptor property, Type indexType);
        IndexCollection Index { get; }
        /// <summary>
        /// Each Find overload returns an int. The index is named by column name, by column name
        /// plus index type, or by property descriptor plus index type.
        /// </summary>
        int Find(string columnName, object key);
        int Find(string columnName, Type indexType, object key);
        int Find(PropertyDescriptor property, Type indexType, object key);
        /// <summary>
        /// FindAny returns a GroupingElement instead of an int; one overload takes a property
        /// descriptor without an index type.
        /// </summary>
        GroupingElement FindAny(string columnName, object key);
        GroupingElement FindAny(string columnName, Type indexType, object key);
        GroupingElement FindAny(PropertyDescriptor property, object key);
        GroupingElement FindAny(PropertyDescriptor property, Type indexType, object key);
        string FilterExpression { get; set; }
        FilterRow CreateFilterRow();
        void CommitRemove();
        bool ReadOnly { get; }
        bool ListChanging { get; }
        bool Ready { get; }
    }
}
