/*
 * Keeps one double per exact point for the heatmap and throws the whole set away when the drawing
 * arguments change. CheckInvalidate compares each new HeatmapImageArgs with the previous one and
 * clears on a first call or a change. GetValue and StoreValue then read and write against whatever
 * survived. The dictionary is created lazily, so invalidation is just dropping it.
 */
using BriveVik.Drawing;
using System;
using System.Collections.Generic;

namespace BriveVik.Maps.Analysis.Common.HeatmapAnalyseImplementation
{
    class KumulValueCache
    {
        #region Private members

        private Dictionary<PointF, double> _cachedData;

        #endregion

        #region Construction

        public KumulValueCache(HeatmapanalyseImplementation heatmapanalyseImplementation)
        {
            if (heatmapanalyseImplementation == null) { throw new ArgumentNullException(); }
            this.HeatmapanalyseImplementation = heatmapanalyseImplementation;
        }

        #endregion

        #region Non-Visual Properties

        public HeatmapanalyseImplementation HeatmapanalyseImplementation
        { get; private set; }

        #endregion

        /// <summary>
        /// Null covers both cases: nothing stored since the last invalidation, or this exact point
        /// never stored.
        /// </summary>
        public double? GetValue(PointF point)
        {
            if (_cachedData == null)
            {
                return null;
            }
            double result;
            if (_cachedData.TryGetValue(point, out result))
            {
                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// After Invalidate a fresh dictionary is created here; storing an existing point
        /// overwrites it.
        /// </summary>
        public void StoreValue(PointF point, double v)
        {
            if (_cachedData == null)
            {
                _cachedData = new Dictionary<PointF, double>(100 * 4);
            }
            _cachedData[point] = v;
        }

        public void Invalidate()
        {
            _cachedData = null;
        }

        private HeatmapImageArgs LastHeatmapImageArgs
        { get; set; }

        /// <summary>
        /// The first call always clears, because nothing earlier exists to compare against. Later
        /// calls clear when the projection is a different instance or
        /// CoordinatesPerMeterForMissingProj differs; e is then kept for the next comparison.
        /// </summary>
        public void CheckInvalidate(HeatmapImageArgs e)
        {
            if (e == null) { throw new ArgumentNullException(); }
            if (LastHeatmapImageArgs == null)
            {
                Invalidate();
            }
            else
            {
                if (!ReferenceEquals(LastHeatmapImageArgs.ProjectionSettings, e.ProjectionSettings))
                {
                    Invalidate();
                }
                if (LastHeatmapImageArgs.CoordinatesPerMeterForMissingProj != e.CoordinatesPerMeterForMissingProj)
                {
                    Invalidate();
                }
            }

            LastHeatmapImageArgs = e;
        }
    }
}
