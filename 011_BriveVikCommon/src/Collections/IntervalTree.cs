using System;

namespace BriveVik.Common.Collections
{
    /// <summary>
    /// Tree of values stored under key intervals; StringIntervalTree uses it with string keys.
    /// </summary>
    public class IntervalTree<T, TKey> where TKey : IComparable<TKey>
    {
    }
}
