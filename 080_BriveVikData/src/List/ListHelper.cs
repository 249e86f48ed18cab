/*
 * Finds the ITypedList behind a bound object and turns its item properties into column
 * descriptors. GetTypedList unwraps IListSource and IResultTableProvider objects. GetListColumns
 * passes each descriptor through a factory, producing ProxyPropertyDescriptor columns tied to the
 * original list, and FilterVisibleColumns can then drop those flagged hidden.
 * GetKeyColumnNameFromList picks a key column name from the list or its table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BriveVik.Data.List
{
    public static class ListHelper
    {
        /// <summary>
        /// Null gives null. Any other object either resolves to an ITypedList, checking the object
        /// itself, then the list an IListSource returns, then the list of a result table, or makes
        /// the method throw ArgumentException.
        /// </summary>
        public static ITypedList GetTypedList(object list)
        {
            if(list == null) return null;
            if(list is ITypedList)
            {
                return (ITypedList) list;
            }
            if(list is IListSource)
            {
                var contained = ((IListSource) list).GetList();
                if(contained is ITypedList)
                {
                    return (ITypedList) contained;
                }
            }
            if(list is Interfaces.IResultTableProvider)
            {
                var contained = ((Interfaces.IResultTableProvider) list).GetResultTable().GetList();
                if (contained is ITypedList)
                {
                    return (ITypedList) contained;
                }
            }

            throw new ArgumentException("list implementiert nicht ITypedList");

        }

        public static PropertyDescriptorCollection GetListColumns(object list)
        {
            return GetListColumns(list, new PropertyDescriptorFactory());
        }

        public static PropertyDescriptorCollection FilterVisibleColumns(PropertyDescriptorCollection pdc)
        {
            var newPropertyDescriptorList = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor pd in pdc)
            {
                // A descriptor is kept unless it implements IHidable and reports Hidden, so plain
                // descriptors always stay.
                if(!(pd is Interfaces.IHidable && ((Interfaces.IHidable)pd).Hidden))
                {
                    newPropertyDescriptorList.Add(pd);
                }
            }

            return new PropertyDescriptorCollection(newPropertyDescriptorList.ToArray());
        }

        /// <summary>
        /// The original list, not the typed list, goes to the factory, so each proxy can look for a
        /// DataTable column behind it.
        /// </summary>
        public static PropertyDescriptorCollection GetListColumns(object list, PropertyDescriptorFactory factory)
        {
            if (list == null) return PropertyDescriptorCollection.Empty;

            ITypedList typedList = GetTypedList(list);
            if (typedList == null) return PropertyDescriptorCollection.Empty;

            PropertyDescriptorCollection pdc = typedList.GetItemProperties(null);
            var newPropertyDescriptorList = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor pd in pdc)
            {
                newPropertyDescriptorList.Add(factory.CreatePropertyDescriptor(list, pd));
            }

            return new PropertyDescriptorCollection(newPropertyDescriptorList.ToArray());
        }

        /// <summary>
        /// Fallback order: a non-empty KeyColumnName from an IKeyList, then a provider's
        /// KeyColumnName, then the first primary-key column of the data table; otherwise null. A
        /// null list yields null, but a non-null list that GetTypedList cannot resolve makes the
        /// first call throw.
        /// </summary>
        public static string GetKeyColumnNameFromList(object list)
        {
            var typedList = GetTypedList(list);
            if (typedList is Common.List.IKeyList)
            {
                string keyColumnName = ((Common.List.IKeyList) typedList).KeyColumnName;
                if (!string.IsNullOrEmpty(keyColumnName)) return keyColumnName;
            }
            if(list is Interfaces.IKeyColumnNameProvider)
            {
                return ((Interfaces.IKeyColumnNameProvider) list).KeyColumnName;
            }
            if(list is Interfaces.IResultTableProvider)
            {
                list = ((Interfaces.IResultTableProvider)list).GetResultTable();
            }
            if (list is IDataTable)
            {
                var table = (IDataTable) list;
                // GetLength(0) is the key's column count; only its first column is named, so for a
                // two-column key the second column is ignored.
                if(table.PrimaryKey != null && table.PrimaryKey.GetLength(0) > 0)
                {
                    return table.PrimaryKey[0].ColumnName;
                }
            }

            return null;
        }

        /// <summary>
        /// Overriding CreatePropertyDescriptor lets a caller of GetListColumns substitute its own
        /// descriptor subclass.
        /// </summary>
        public class PropertyDescriptorFactory : MarshalByRefObject
        {
            public virtual ProxyPropertyDescriptor CreatePropertyDescriptor(object list, PropertyDescriptor basePropertyDescriptor)
            {
                return new ProxyPropertyDescriptor(list, basePropertyDescriptor);
            }
        }
    }
}
