using System;
using System.Collections.Generic;

namespace CYRINO.Easymap.Tours.Internal
{
    /// <summary>
    /// Compares points in time by their calendar date only, so vacation days match any time of
    /// the same day.
    /// </summary>
    internal sealed class DateEqualityComparer : IEqualityComparer<DateTimeOffset>
    {
        public static DateEqualityComparer Instance { get; } = new DateEqualityComparer();

        public bool Equals(DateTimeOffset x, DateTimeOffset y) => x.Date == y.Date;

        public int GetHashCode(DateTimeOffset obj) => obj.Date.GetHashCode();
    }
}
