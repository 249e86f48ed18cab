using System;
using System.Collections.Generic;

using BriveVik.Maps.Providers.Browsing;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Internal
{
    public interface IBrowseResultCache : IDisposable
    {
        /// <summary>
        /// The filename is the cache key, so it must identify one file uniquely.
        /// </summary>
        IEnumerable<BrowseResult> GetBrowseResults(string filename); // filename has to be unique (lock on open)
        void StoreBrowseResults(string filename, IEnumerable<BrowseResult> results); // filename as key
    }
}
