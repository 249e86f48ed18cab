/*
 * Reuses the shared, same-named ObjectListConverter unchanged, adding only the ConvertAlways
 * attribute in DesignTimeSerialization mode.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.Data.Common.TypeConverters;

namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
{
    [ConvertAlways(ConvertAlwaysMode.DesignTimeSerialization)]
    public class ObjectListConverter : global::BriveVik.Data.Common.TypeConverters.ObjectListConverter
    {
    }
}
