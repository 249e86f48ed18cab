/*
 * Resolves a bound list to its ITypedList, either directly or via IListSource.GetList, and turns
 * its item properties into ProxyPropertyDescriptor wrappers through a replaceable factory.
 * FilterVisibleColumns keeps descriptors unless they are IHidable and report Hidden.
 * GetKeyColumnNameFromList searches several sources for a key column name in a fixed order.
 */
using BriveVik.Data.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace BriveVik.Data.List
{
  public static class ListHelper
  {
    /// <summary>
    /// Null gives null; any other list that yields no ITypedList throws ArgumentException instead
    /// of returning null, and GetKeyColumnNameFromList inherits that.
    /// </summary>
    public static ITypedList GetTypedList(object list)
    {
      //
      // ITypedList
      //
      if (list == null)
      {
        return null;
      }
      if (list is ITypedList)
      {
        return (ITypedList)list;
      }
      //
      // IListSource
      //
      if (list is IListSource)
      {
        IList l = ((IListSource)list).GetList();
        if (l is ITypedList)
        {
          return (ITypedList)l;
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
      List<PropertyDescriptor> lpd = new List<PropertyDescriptor>();
      foreach (PropertyDescriptor p in pdc)
      {
        // Descriptors that don't implement IHidable are always kept.
        if (p is IHidable)
        {
          if (!((IHidable)p).Hidden)
          {
            lpd.Add(p);
          }
        }
        else
        {
          lpd.Add(p);
        }
      }
      return new PropertyDescriptorCollection(lpd.ToArray());
    }

    public static PropertyDescriptorCollection GetListColumns(object list, PropertyDescriptorFactory factory)
    {
      if (list == null)
      {
        return PropertyDescriptorCollection.Empty;
      }
      ITypedList tl = GetTypedList(list);
      if (tl == null)
      {
        return PropertyDescriptorCollection.Empty;
      }
      List<PropertyDescriptor> lpd = new List<PropertyDescriptor>();
      // The factory receives the original list, not the typed list, so each wrapper can find
      // DataTable or DataView columns from it.
      PropertyDescriptorCollection pdc = tl.GetItemProperties(null);
      foreach (PropertyDescriptor p in pdc)
      {
        lpd.Add(factory.CreatePropertyDescriptor(list, p));
      }
      return new PropertyDescriptorCollection(lpd.ToArray());
    }

    public static string GetKeyColumnNameFromList(object list)
    {
      // Order: a non-empty IKeyList name, then IKeyColumnNameProvider, then the first primary-key
      // column of the IDataTable, possibly taken from IResultTableProvider; otherwise null.
      var typedList = GetTypedList(list);
      if (typedList is BriveVik.Common.List.IKeyList)
      {
        string keyColumnName = ((BriveVik.Common.List.IKeyList)typedList).KeyColumnName;
        if (!string.IsNullOrEmpty(keyColumnName)) return keyColumnName;
      }
      if (list is IKeyColumnNameProvider)
      {
        return ((IKeyColumnNameProvider)list).KeyColumnName;
      }
      if (list is IResultTableProvider)
      {
        // Replacing list lets the IDataTable check below inspect the result table.
        list = ((IResultTableProvider)list).GetResultTable();
      }
      if (list is IDataTable)
      {
        var table = (IDataTable)list;
        if (table.PrimaryKey != null && table.PrimaryKey.GetLength(0) > 0)
        {
          return table.PrimaryKey[0].ColumnName;
        }
      }

      return null;
    }

    /// <summary>
    /// Override CreatePropertyDescriptor to return a ProxyPropertyDescriptor subclass.
    /// </summary>
    public class PropertyDescriptorFactory
    {
      public virtual ProxyPropertyDescriptor CreatePropertyDescriptor(object list, PropertyDescriptor basePropertyDescriptor)
      {
        return new ProxyPropertyDescriptor(list, basePropertyDescriptor);
      }
    }
  }
}
