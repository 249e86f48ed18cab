/*
 * Decides whether a data source has changed since an invalidation count was stored. An unknown
 * count on either side counts as a change, so callers such as the match cache recompute instead of
 * reusing.
 */
using static System.ExtensionMethods_Data_Common;

namespace BriveVik.Data.Common.Matching.MatchCalculator
{
    public static class DataSourceChangedChecker
    {
        public static long UnknownInvalidationCount = long.MinValue;

        public static bool IsDataSourceChanged(object dataSource, long lastInvalidationCount)
        {
            if (lastInvalidationCount == UnknownInvalidationCount)
                return true;

            long currentInvalidationCount = GetInvalidationCount(dataSource);
            if (currentInvalidationCount == UnknownInvalidationCount)
                return true;

            return !(lastInvalidationCount == currentInvalidationCount);
        }

        public static long GetInvalidationCount(object dataSource)
        {
            // A source that does not yield a DataSourceBase gets the long.MinValue sentinel, which
            // IsDataSourceChanged always treats as changed.
            return (dataSource.ToDataSource() as DataSourceBase)?.InvalidateCount ?? UnknownInvalidationCount;
        }
    }
}
