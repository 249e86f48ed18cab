/*
 * Grows a list on demand so values can be set at any index, while reads past the end return a new
 * T without growing the list. IndexedPointCache fixes T to PointF.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Common.Logging;
using System.ComponentModel;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Layout.Placement {
    public class IndexedCache<T> where T : new() {
        List<T> m_pts = new List<T>();

        [Description("Sichert zu, dass auf alle Elemente im Intervall [0,n-1] zugegriffen werden kann.")]
        public void EnsureSize(int n) {
            if (n <= m_pts.Count) {
                return;
            }
            var ls = new List<T>();
            ls.AddRange(m_pts);
            if (ls.Count < n) {
                ls.AddRange(new T[n - ls.Count + 1]);
            }
            m_pts = ls;
        }
        /// <summary>
        /// With preserveEnsuredSize, a list of 6 is refilled through EnsureSize(5), which with that
        /// padding gives 6 default elements again.
        /// </summary>
        public void Clear(bool preserveEnsuredSize) {
            var count = m_pts.Count;
            m_pts.Clear();
            if (preserveEnsuredSize && count > 0) {
                EnsureSize(count - 1);
                TraceHelper.Assert(count == m_pts.Count);
            }
        }
        public T this[int n] {
            get {
                if (n >= m_pts.Count)
                    return new T();
                return m_pts[n];

            }
            set {
                EnsureSize(n + 1);
                m_pts[n] = value;
            }
        }
    }
    public class IndexedPointCache : IndexedCache<PointF> { }
}
