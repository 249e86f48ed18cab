/*
 * Settings a set of matrices was created with, stored in an output description.
 * DistanceMatrixSet.Load reads Range as the fallback range for matrices listed without one.
 */
using System;

namespace BriveVik.Maps.DistanceMatrix.Model
{
    public class Settings
    {
        public bool UseSnappedPoints { get; set; }

        public CoordinateRange Range { get; set; }

        public double RasterLat { get; set; }
        public double RasterLon { get; set; }

        public bool UseSubRaster { get; set; }
        public double SubRasterGranularityPercent { get; set; }

        public int AuswahlStep { get; set; }

        #region OutsideUse

        public double SubRasterLat { get; set; }
        public double SubRasterLon { get; set; }

        public double SubRasterWidthPercent { get; set; }

        public double SubRasterOverlapPercent { get; set; }

        #endregion
    }
}
