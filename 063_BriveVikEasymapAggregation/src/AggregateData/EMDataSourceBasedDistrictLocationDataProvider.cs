/*
 * Serializable subclass of DataSourceBasedDistrictLocationDataProvider that adds nothing beyond a
 * public parameterless constructor.
 */
using System;
using BriveVik.Maps.Aggregation.AggregateData;

namespace BriveVik.Easymap.Aggregation.AggregateData
{
  [Serializable]
  public class EMDataSourceBasedDistrictLocationDataProvider : DataSourceBasedDistrictLocationDataProvider
  {
    public EMDataSourceBasedDistrictLocationDataProvider()
    {
      // nothing here
    }
  }
}
