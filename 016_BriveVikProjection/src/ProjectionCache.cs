/*
 * Hands out one shared Projection per pair of spatial references, creating it on first request.
 * Lookups first scan a three-entry queue matched by object identity. They then search a bucket
 * chosen by a hash of both references' parameters, matching candidates by comparing the references
 * as Hashtables. Instance is created lazily under a static lock, and Get and CleanUp serialize on
 * a per-instance lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Common.Comparison;
using BriveVik.Common.Logging;

namespace BriveVik.Projection
{
    public class ProjectionCache
    {
        private static object s_globalSyncObject = new object();
        private static ProjectionCache s_instance;
        /// <summary>
        /// Distinct pairs can share a hash key, so each list is searched by full comparison.
        /// </summary>
        private Dictionary<int, List<Projection>> m_projections;
        /// <summary>
        /// First-in, first-out: hits do not reorder it, so the oldest insertion is dropped first.
        /// </summary>
        private Queue<_MostRecentProjectionCacheEntry> m_mostRecentCache;
        const int MaxMostRecentCacheItems = 3;

        public ProjectionCache()
        {
            m_projections = new Dictionary<int, List<Projection>>();
            m_mostRecentCache = new Queue<_MostRecentProjectionCacheEntry>();
        }

        public static ProjectionCache Instance
        {
            get
            {
                lock (s_globalSyncObject)
                {
                    if (s_instance == null)
                    {
                        s_instance = new ProjectionCache();
                    }
                    return s_instance;
                }
            }
        }

        private object syncObject = new object();

        public Projection Get(SpatialReference paramsSrc, SpatialReference paramsDest)
        {
            lock (syncObject)
            {
                return InternalGet(paramsSrc, paramsDest);
            }
        }

        private Projection InternalGet(SpatialReference paramsSrc, SpatialReference paramsDest)
        {
            if (paramsSrc == null)
            {
                throw new ArgumentNullException(nameof(paramsSrc));
            }

            if (paramsDest == null)
            {
                throw new ArgumentNullException(nameof(paramsDest));
            }
            // Matches by identity only, so an equal but distinct SpatialReference falls through to
            // the bucket search.
            var p = GetFromMostRecentCache(paramsSrc, paramsDest);
            if (p != null)
            {
                return p;
            }

            var hash = GetHashCode(paramsSrc, paramsDest);

            List<Projection> l = null;
            if (!m_projections.TryGetValue(hash, out l))
            {
                l = new List<Projection>();
                m_projections[hash] = l;
            }

            // Both source and destination must match; a bucket hit is also queued as recent.
            var srcHash = (Hashtable)paramsSrc;
            var destHash = (Hashtable)paramsDest;

            foreach (var item in l)
            {
                if (item == null)
                {
                    continue;
                }
                var cacheSrcHash = (Hashtable)item.Source;
                var cacheDestHash = (Hashtable)item.Destination;


                var equalSource = HashtableComparer.CompareHashtables(cacheSrcHash, srcHash) == 0;
                if (equalSource)
                {
                    var equalDest = HashtableComparer.CompareHashtables(cacheDestHash, destHash) == 0;
                    if (equalDest)
                    {
                        InsertIntoMostRecentCache(paramsSrc, paramsDest, item);
                        return item;
                    }

                }
            }

            // Once more than 500 hash keys exist, all buckets are dropped before the new
            // projection is added.
            if (m_projections.Count > 500)
            {
                TraceHelper.Assert("ProjectionCache ist übergelaufen!", false);
                m_projections.Clear();
            }

            var result = new Projection(paramsSrc, paramsDest);
            l.Add(result);

            InsertIntoMostRecentCache(paramsSrc, paramsDest, result);
            return result;
        }

        internal void CleanUp()
        {
            // Serialized with Get on syncObject.
            lock (syncObject)
            {
                // The projections are collected first, so both maps are empty before any Dispose
                // runs.
                var oldProjections = m_projections.Values.SelectMany(_v => _v).ToArray();
                m_projections.Clear();
                m_mostRecentCache.Clear();

                foreach (var old in oldProjections)
                {
                    old.Dispose();
                }
            }
        }

        /// <summary>
        /// XOR makes the result independent of parameter order. Value hashes are shifted by 2, and
        /// destination terms are multiplied by 3, so swapping src and dest usually changes the key.
        /// A null value contributes 0.
        /// </summary>
        private int GetHashCode(SpatialReference src, SpatialReference dest)
        {
            int result = 0;

            for (int i = 0; i <= 1; i++)
            {
                var _src = (i == 0) ? src : dest;
                var factor = (i == 0) ? 1 : 3;
                foreach (var parameter in _src.Parameters)
                {
                    int hashParam = parameter.GetHashCode();

                    string str = _src[parameter];
                    int hashValue = 0;
                    if (str != null)
                    {
                        hashValue = str.GetHashCode() << 2;
                    }


                    hashParam *= factor;
                    hashValue *= factor;

                    result = result ^ hashParam;
                    result = result ^ hashValue;


                }
            }

            return result;
        }

        class _MostRecentProjectionCacheEntry
        {
            public SpatialReference From { get; set; }
            public SpatialReference To { get; set; }
            public Projection Result { get; set; }
        }

        private Projection GetFromMostRecentCache(SpatialReference paramsSrc, SpatialReference paramsDest)
        {
            foreach (var entry in m_mostRecentCache)
            {
                TraceHelper.Assert(entry != null, "Wie kann das passieren?", false);
                if (entry == null) continue;
                if (ReferenceEquals(entry.From, paramsSrc) && ReferenceEquals(entry.To, paramsDest))
                {
                    return entry.Result;
                }
            }
            return null;
        }

        /// <summary>
        /// Insertion only follows a miss in this queue, so a reference pair is never queued twice;
        /// a fourth insertion drops the first.
        /// </summary>
        private void InsertIntoMostRecentCache(SpatialReference paramsSrc, SpatialReference paramsDest, Projection result)
        {
            var entry = new _MostRecentProjectionCacheEntry { From = paramsSrc, To = paramsDest, Result = result };
            m_mostRecentCache.Enqueue(entry);
            while (m_mostRecentCache.Count > MaxMostRecentCacheItems)
            {
                m_mostRecentCache.Dequeue();
            }
        }


    }
}
