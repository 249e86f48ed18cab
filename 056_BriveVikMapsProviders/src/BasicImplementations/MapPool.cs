using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.BasicImplementations
{
    /// <summary>
    /// Pool of loaded geo files (datasets, layers, geographies): a file opened more than once, in
    /// the same projection, gives the same instance. Entries are kept under the file name and the
    /// projection they were loaded in (null: the file's own projection).
    /// </summary>
    public abstract class MapPool<T> where T : class
    {
        /// <summary>
        /// One loaded file.
        /// </summary>
        public class LoadedMap
        {
            public LoadedMap(T geographie, string filename, SpatialReference projectionSettings)
            {
                Geographie = geographie;
                Filename = filename;
                ProjectionSettings = projectionSettings;
            }

            public T Geographie { get; internal set; }

            public string Filename { get; private set; }

            /// <summary>
            /// Projection the file was loaded in; null for its own (physical) projection.
            /// </summary>
            public SpatialReference ProjectionSettings { get; private set; }

            public bool IsDefaultProjection => ProjectionSettings == null;

            public bool IsActive => Geographie != null;

            /// <summary>
            /// The thread that loaded the file (see <see cref="ThreadBound"/>).
            /// </summary>
            public int ThreadId { get; } = Thread.CurrentThread.ManagedThreadId;
        }

        private readonly List<LoadedMap> m_loadedMaps = new List<LoadedMap>();

        protected MapPool()
        {
        }

        protected List<LoadedMap> LoadedMaps => m_loadedMaps;

        /// <summary>
        /// True when a loaded file may only be used on the thread that loaded it (OGR datasets and
        /// layers); other threads, such as the map browsing, then load their own.
        /// </summary>
        protected virtual bool ThreadBound => false;

        /// <summary>
        /// The projection the file itself is stored in.
        /// </summary>
        protected abstract SpatialReference GetPhysicalProjectionSettings(T geo);

        /// <summary>
        /// The file loaded in its own projection, or null.
        /// </summary>
        public T GetMap(string filename)
        {
            return GetMap(filename, null);
        }

        /// <summary>
        /// The file loaded in projectionSettings (null: its own projection), or null. A file loaded in
        /// its own projection also serves a request for a projection equivalent to that one.
        /// </summary>
        public T GetMap(string filename, SpatialReference projectionSettings)
        {
            if (filename == null)
                return null;

            lock (m_loadedMaps)
            {
                foreach (var loaded in m_loadedMaps)
                {
                    if (!loaded.IsActive || !string.Equals(loaded.Filename, filename, StringComparison.OrdinalIgnoreCase))
                        continue;
                    if (ThreadBound && loaded.ThreadId != Thread.CurrentThread.ManagedThreadId)
                        continue;

                    if (IsSameProjection(loaded, projectionSettings))
                        return loaded.Geographie;
                }
            }
            return null;
        }

        private bool IsSameProjection(LoadedMap loaded, SpatialReference projectionSettings)
        {
            if (projectionSettings == null)
                return loaded.IsDefaultProjection;

            if (!loaded.IsDefaultProjection)
                return projectionSettings.IsEquivalentTo(loaded.ProjectionSettings);

            SpatialReference physical = GetPhysicalProjectionSettings(loaded.Geographie);
            return physical != null && projectionSettings.IsEquivalentTo(physical);
        }

        public void AddMap(T geo, string filename)
        {
            AddMap(geo, filename, null);
        }

        public void AddMap(T geo, string filename, SpatialReference projectionSettings)
        {
            if (geo == null)
                throw new ArgumentNullException(nameof(geo));

            lock (m_loadedMaps)
            {
                m_loadedMaps.RemoveAll(m => !m.IsActive);
                m_loadedMaps.Add(new LoadedMap(geo, filename, projectionSettings));
            }
        }

        /// <summary>
        /// Lists the pooled files (diagnostics).
        /// </summary>
        public void Dump(StringBuilder sb)
        {
            lock (m_loadedMaps)
            {
                sb.AppendLine(GetType().Name + ": " + m_loadedMaps.Count + " Einträge");
                foreach (var loaded in m_loadedMaps)
                {
                    sb.AppendLine(string.Format("  {0} [{1}]{2}", loaded.Filename,
                        loaded.IsDefaultProjection ? "Standardprojektion" : loaded.ProjectionSettings.WktString,
                        loaded.IsActive ? "" : " (inaktiv)"));
                }
            }
        }
    }
}
