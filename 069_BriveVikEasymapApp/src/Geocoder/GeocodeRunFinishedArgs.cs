using System;

namespace BriveVik.Easymap.App.Geocoder
{
    /// <summary>
    /// NumItems also counts items whose batch failed.
    /// </summary>
    internal class GeocodeRunFinishedArgs : EventArgs
    {
        /// <summary>
        /// number of processed items
        /// </summary>
        public int NumItems { get; set; }
    }
}
