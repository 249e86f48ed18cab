using System;
using System.ComponentModel;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;

namespace BriveVik.Maps.Aggregation.AggregateData
{
    [Serializable]
    public class DataSourceBasedDistrictDataProvider : LTComponent, IDistrictDataProvider, IKeySchema, ISupportInitialize
    {
        public DataSource DataSource { get; set; }
    }
    [Serializable]
    public class DataSourceBasedDistrictLocationDataProvider : DataSourceBasedDistrictDataProvider
    {
    }
    public class DataSourceBasedDistrictData : IDistrictData
    {
    }
}
