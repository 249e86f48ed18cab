/*
 * Thins out points by distance. When enabled, ShowPoint asks a ProximityChecker, created on first
 * use, whether a recorded point lies near, and AddPoint records points. Callers must call AddPoint
 * themselves, since ShowPoint only queries. When disabled, every point is shown, nothing is stored
 * and a positive minimum distance is rejected.
 */
using System;
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.LabelPlacement.Internal;

namespace BriveVik.Maps.Layout.Placement {
    public class PointSelector {
        ProximityChecker _prox = null;
        public PointSelector(bool enabled) {
            Enabled = enabled;
        }
        public bool Enabled { get; private set; }
        public bool ShowPoint(PointF pointF, float minimumDinstance) {
            // A positive distance only has meaning with the checker, so asking for one while
            // disabled throws.
            if (!Enabled && minimumDinstance > 0) {
                throw new Exception("575312679: If MinimumDinstanceExpected is false, minimumDinstance must be 0.");
            }
            if (!Enabled)
                return true;
            if (_prox == null) {
                _prox = new LabelPlacement.Internal.ProximityChecker();
            }
            var storedPt = new _StoredPt { Pt = pointF };
            var hnpt = _prox.HasPointNear(storedPt, minimumDinstance);
            return !hnpt;
        }
        public void AddPoint(PointF pointF) {
            if (!Enabled)
                return;
            if (_prox == null) {
                _prox = new LabelPlacement.Internal.ProximityChecker();
            }
            var storedPt = new _StoredPt { Pt = pointF };
            _prox.AddPoint(storedPt);
        }
        public void AddPoints(IEnumerable<PointF> points) {
            if (!Enabled)
                return;
            foreach (var pt in points) {
                AddPoint(pt);
            }
        }
        /// <summary>
        /// Adapts a PointF to IPointF for the checker.
        /// </summary>
        class _StoredPt : Geometry.IPointF {
            public PointF Pt;
            public float Y {
                get { return Pt.Y; }
            }

            public float X {
                get { return Pt.X; }
            }
        }
    }

}
