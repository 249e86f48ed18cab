using System;
using System.Collections.Generic;

namespace BriveVik.Maps.Aggregation.AggregateData
{
    /// <summary>
    /// Abfragen über alle gespeicherten Distrikte eines <see cref="IDistrictDataProvider"/>.
    /// </summary>
    public static class DistrictDataProviderExtensions
    {
        /// <summary>
        /// Schlüssel der Distrikte, deren Sperrzustand gleich <paramref name="lockState"/> ist; nur
        /// Schlüssel, für die <paramref name="keyFilter"/> (wenn angegeben) true liefert.
        /// </summary>
        public static IEnumerable<object> GetWithLockState(this IDistrictDataProvider provider, DistrictLockStates lockState, Func<object, bool> keyFilter)
        {
            if (provider == null)
                yield break;
            foreach (object key in provider.StoredKeys)
            {
                if (keyFilter != null && !keyFilter(key))
                    continue;
                IDistrictData dd = provider.GetDistrictData(key);
                if (dd != null && dd.LockState == lockState)
                    yield return key;
            }
        }
    }
}
