/*
 * Caches the property descriptor for one table and property name, and reuses it until the table,
 * the name or the data source's invalidation count changes. GetPropertyDescriptor first asks
 * CanUseCache. On a miss it looks the descriptor up again and records the table, the name, the
 * data source and the count it had at that moment.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.List;
using BriveVik.Data.Common;

namespace BriveVik.Maps.Analysis.Recordbased.Geocoder.Internal
{
  internal class CachedPropertyDescriptor
  {
    ITypedList _cachedForTable;
    DataSourceBase _dataSourceBase;
    string _cachedPropertyName;
    long _lastInvalidationCount;

    PropertyDescriptor _propertyDescriptor;

    public CachedPropertyDescriptor()
    {
    }

    private bool CanUseCache(ITypedList table, string propertyName)
    {
      if (table != _cachedForTable)
      {
        return false;
      }
      if (propertyName != _cachedPropertyName)
      {
        return false;
      }
      // If the table has no DataSourceBase, nothing can detect staleness, so every call looks the
      // descriptor up again.
      if (_dataSourceBase == null)
      {
        return false;
      }
      // For example, a count of 3 recorded when caching against a current count of 4 means the
      // source was invalidated since.
      if (_lastInvalidationCount != _dataSourceBase.InvalidateCount)
      {
        return false;
      }

      return true;
    }

    public PropertyDescriptor GetPropertyDescriptor(ITypedList table, string propertyName)
    {
      if (CanUseCache(table, propertyName))
      {
        return _propertyDescriptor;
      }

      if (table != null && !string.IsNullOrEmpty(propertyName))
      {
        _propertyDescriptor = table.GetPropertyDescriptor(propertyName);
      }
      else
      {
        // A null table or an empty name gives a null descriptor without any lookup.
        _propertyDescriptor = null;
      }
      _cachedForTable = table;
      _cachedPropertyName = propertyName;
      _dataSourceBase = (table != null ? table.ToDataSource() : null) as DataSourceBase;
      _lastInvalidationCount = _dataSourceBase?.InvalidateCount ?? 0;

      return _propertyDescriptor;
    }
  }
}
