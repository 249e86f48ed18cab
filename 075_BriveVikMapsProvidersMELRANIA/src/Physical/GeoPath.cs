/*
 * Exposes the recently used geo paths kept by MGeographie as an indexable, enumerable list of
 * strings, plus a settable current path. The indexer and Count ask MGeographie on every access, so
 * nothing is cached here and a change in MGeographie shows up at once. The enumerator walks
 * indices 0 to Count-1 through the same indexer. Setting CurrentGeoPath hands the string to
 * MGeographie.SetGeoPath, and reading it returns index 0.
 */
using System.Collections;
using System.Collections.Generic;
using BriveVik.BrinoVik;

namespace BriveVik.Maps.Providers.MELRANIA.Physical
{
    public class GeoPath : IEnumerable<string>
    {
        internal class GeoPathEnumerator : IEnumerator<string>
        {
            GeoPath m_GeoPath;
            /// <summary>
            /// Starts one before the first entry so that the first MoveNext lands on index 0; Reset
            /// returns to this state.
            /// </summary>
            int m_CurrentIndex = -1;

            public GeoPathEnumerator(GeoPath geoPath)
            {
                m_GeoPath = geoPath;
            }
            public string Current
            {
                get
                {
                    // Before the first MoveNext, and after the last, Current yields null instead
                    // of reading MGeographie.
                    if (m_CurrentIndex < 0 || m_CurrentIndex >= m_GeoPath.Count)
                        return null;
                    return m_GeoPath[m_CurrentIndex];
                }
            }

            public void Dispose()
            {
                m_GeoPath = null;
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                // With Count 5 the index moves 0, 1, 2, 3, 4, and the next call returns false
                // while the index stays at 4.
                if (m_CurrentIndex >= m_GeoPath.Count - 1)
                    return false;
                m_CurrentIndex++;
                return true;

            }

            public void Reset()
            {
                m_CurrentIndex = -1;
            }
        }

        /// <summary>
        /// Gibt den i-ten CurrentGeoPath der letzten N aus BrinoVik zurück.
        /// </summary>
        /// <param name="index">Nullbasierter Index - 0 liefert den letzten verwendeten GeoPath.</param>
        public string this[int index]
        {
            get
            {
                if (index >= 0 && index < Count)
                    return MGeographie.GetGeoPath(index);
                return null;
            }
        }
        public int Count
        {
            // One more than MaxRecentGeoPath, e.g. a maximum of 4 gives five entries, indices 0 to
            // 4.
            get { return MGeographie.MaxRecentGeoPath + 1; }
        }
        private void SetGeoPath(string path)
        {
            MGeographie.SetGeoPath(path);
        }
        public string CurrentGeoPath
        {
            get { return this[0]; }
            set { SetGeoPath(value); }
        }

        #region IEnumerable<string> Members

        IEnumerator<string> IEnumerable<string>.GetEnumerator()
        {
            return new GeoPathEnumerator(this);
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new GeoPathEnumerator(this);
        }

        #endregion
    }
}
