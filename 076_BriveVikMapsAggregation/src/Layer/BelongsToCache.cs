/*
 * Caches the results of ast.Reference.BelongsTo per aggregation structure, keeping a small
 * first-in-first-out queue of recent base keys for each structure. Lookups scan that queue, count
 * hits and misses, and report the hit rate.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Layer
{
    internal class BelongsToCache
    {
        private int MaxQueue = 10;
        private Dictionary<AggregationStructure, Queue<_BelongsToResult>> m_store = new Dictionary<AggregationStructure, Queue<_BelongsToResult>>();
        private long m_positivs;
        private long m_negativs;

        /// <summary>
        /// Hit percentage computed in long integer arithmetic before conversion, so 2 hits and 1
        /// miss gives 200/3 = 66, not 66.67.
        /// </summary>
        public float Effizienz => (m_positivs + m_negativs) == 0 ? 0 : m_positivs * 100 / (m_positivs + m_negativs);

        public void Clear()
        {
            m_store = new Dictionary<AggregationStructure, Queue<_BelongsToResult>>();
            m_positivs = m_negativs = 0;
        }

        public object[] BelongsTo(AggregationStructure ast, object baseKey)
        {
            Queue<_BelongsToResult> queue;
            if (!m_store.TryGetValue(ast, out queue))
            {
                queue = new Queue<_BelongsToResult>();
                m_store[ast] = queue;
            }
            // Linear scan with object.Equals, so keys match by value equality, including two
            // nulls.
            foreach (_BelongsToResult pair in queue)
            {
                if (object.Equals(pair.BaseKey, baseKey))
                {
                    m_positivs++;
                    return pair.Result;
                }
            }
            _BelongsToResult ret = new _BelongsToResult();
            ret.BaseKey = baseKey;
            // Duplicates are removed so each related key appears once in the cached array.
            ret.Result = ast.Reference.BelongsTo(baseKey).Cast<object>().Distinct().ToArray();
            // Eviction starts only when the count exceeds MaxQueue, so a queue holds up to 11
            // entries.
            if (queue.Count > MaxQueue)
            {
                queue.Dequeue();
            }
            queue.Enqueue(ret);
            m_negativs++;
            return ret.Result;
        }

        private class _BelongsToResult
        {
            public object BaseKey;
            public object[] Result;
        }
    }
}
