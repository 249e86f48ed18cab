using System;
using BriveVik.Maps.Aggregation.References;

namespace BriveVik.Easymap.Aggregation.References
{
    public class EMDataSourceReference : DataSourceReference
    {
    }
}
