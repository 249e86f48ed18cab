using System;
using System.Xml.Serialization;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Sperrung;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Aggregation.Physical;

namespace BriveVik.Easymap.Aggregation.AggregateData
{
  /// <summary>
  /// A DataSourceBasedDistrictDataProvider that can combine the boundary lock
  /// state with the incoming key.
  /// </summary>
  [Serializable]
  public class EMDataSourceBasedDistrictDataProvider : DataSourceBasedDistrictDataProvider, ICheckAreaBoundaryLock
  {
    public EMDataSourceBasedDistrictDataProvider()
    {
      // nothing here
    }

    #region Validation

    /// <summary>
    /// A key with no district data counts as unlocked, so border changes are allowed for it.
    /// </summary>
    bool ICheckAreaBoundaryLock.IsBoundaryLocked(AggregationStructure ast, object key)
    {
      IDistrictData dd = base.GetDistrictData(key);

      if (dd == null)
        return false;  // this is the case with "Neue Bausteine" special district (which doesn't have data of its own)

      var ds = dd.LockState.ToEMLockStates();

      return ds.EMPreventBorderChange;
    }

    #endregion Validation
  }
}
