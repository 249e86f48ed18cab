/*
 * Keeps one process-wide cache of projected copies of root structures. The cache is keyed first by
 * the source structure and then by the target spatial reference. Callers look up an entry with
 * GetProjected and store one with Add. Every access locks the outer dictionary, so concurrent
 * layers can share the cache.
 */
using System.Collections.Generic;
using BriveVik.Maps.Providers;
using BriveVik.Projection;

namespace BriveVik.Maps.Aggregation.Layer
{
    /// <summary>
    /// Gemeinsamer Zwischenspeicher der in ein anderes Koordinatensystem projizierten Wurzelebenen,
    /// damit mehrere Distriktebenen in derselben Projektion nur eine Kopie der Wurzelebene halten.
    /// Wird bei Speicherknappheit geleert.
    /// </summary>
    internal sealed class ProjectedLayerCache
    {
        /// <summary>
        /// The single instance, reachable only through Instance, because the constructor is
        /// private.
        /// </summary>
        static readonly ProjectedLayerCache s_instance = new ProjectedLayerCache();

        /// <summary>
        /// Two levels: source structure, then projection settings, then the projected copy. Both
        /// levels use the dictionaries' default equality for their keys.
        /// </summary>
        readonly Dictionary<IGeographicStructure, Dictionary<SpatialReference, IGeographicStructure>> m_cache =
            new Dictionary<IGeographicStructure, Dictionary<SpatialReference, IGeographicStructure>>();

        ProjectedLayerCache()
        {
        }

        public static ProjectedLayerCache Instance
        {
            get { return s_instance; }
        }

        public IGeographicStructure GetProjected(IGeographicStructure layer, SpatialReference projSettings)
        {
            // The outer dictionary also serves as the lock object for all three methods, which
            // guards the inner dictionaries too.
            lock (m_cache)
            {
                Dictionary<SpatialReference, IGeographicStructure> byProjection;
                IGeographicStructure ret;
                // A null layer or null settings give null instead of throwing. Null also means not
                // cached.
                if (layer != null && projSettings != null && m_cache.TryGetValue(layer, out byProjection) && byProjection.TryGetValue(projSettings, out ret))
                    return ret;
                return null;
            }
        }

        public void Add(IGeographicStructure layer, SpatialReference projSettings, IGeographicStructure projected)
        {
            // Null keys are silently ignored, so nothing is stored for them.
            if (layer == null || projSettings == null)
                return;
            lock (m_cache)
            {
                Dictionary<SpatialReference, IGeographicStructure> byProjection;
                if (!m_cache.TryGetValue(layer, out byProjection))
                {
                    byProjection = new Dictionary<SpatialReference, IGeographicStructure>();
                    m_cache[layer] = byProjection;
                }
                // Storing the same pair again replaces the earlier copy. A null copy can be
                // stored, and GetProjected then returns null as if the entry were absent.
                byProjection[projSettings] = projected;
            }
        }

        public void Clear()
        {
            lock (m_cache)
                m_cache.Clear();
        }
    }
}
