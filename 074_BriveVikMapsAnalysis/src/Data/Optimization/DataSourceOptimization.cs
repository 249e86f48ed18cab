/*
 * Caches the most recently read row so that repeated reads of the same index on the same source
 * skip the source's indexer. The single cache entry is static state shared by all callers.
 * GetRowWithCache is the public extension that forwards to the synchronized lookup.
 */
using System;
using System.Runtime.CompilerServices;
using BriveVik.Data.Common;

namespace BriveVik.Maps.Analysis.Data.Optimization
{
    public static class DataSourceOptimization
    {
        private static WeakReference wrLastDataSource = null;
        private static int nLastRowIndex = -1;
        private static WeakReference wrLastRow = null;

        [Obsolete]
        [MethodImpl(MethodImplOptions.Synchronized)]
        private static object GetRow(IDataSource ds, int z)
        {
            object lastRow = wrLastRow != null ? wrLastRow.Target : null;
            // A hit needs the same index, the identical source instance (compared by reference)
            // still alive, and a row that has not been collected. The source reference starts
            // null, so the first call always misses.
            if (z == nLastRowIndex
                && wrLastDataSource != null && wrLastDataSource.IsAlive && wrLastDataSource.Target == ds
                && lastRow != null)
            {
                return lastRow;
            }

            // Static state guarded by the method lock: each miss replaces the single cached entry.
            var row = ds[z];
            wrLastDataSource = new WeakReference(ds);
            wrLastRow = new WeakReference(row);
            nLastRowIndex = z;
            return row;
        }

        [Obsolete]
        public static object GetRowWithCache(this IDataSource ds, int z)
        {
            return GetRow(ds, z);
        }
    }
}
