using BriveVik.Common.Graphics.Metric;

namespace BriveVik.Maps.Providers.Properties
{
    /// <summary>
    /// The map provider settings under the name the newer callers use; hands on to
    /// <see cref="BriveVik.Maps.Providers.AssemblyGlobalProperties"/> and <see cref="GlobalGisSettings"/>.
    /// </summary>
    public static class AssemblyGlobalProperties
    {
        /// <summary>
        /// Smallest width, in pixels, of the area in which a click hits a small map object
        /// (<see cref="GlobalGisSettings.MinimumSensitiveLocationPixelWidth"/>).
        /// </summary>
        public static MetricFloat MinimumSensitiveLocationPixelWidth
        {
            get { return new MetricFloat(GlobalGisSettings.MinimumSensitiveLocationPixelWidth, MetricUnit.Pixel); }
        }

        /// <summary>
        /// See <see cref="BriveVik.Maps.Providers.AssemblyGlobalProperties.AllowExtendedEditing"/>.
        /// </summary>
        public static bool AllowExtendedEditing()
        {
            return BriveVik.Maps.Providers.AssemblyGlobalProperties.AllowExtendedEditing();
        }

        /// <summary>
        /// See <see cref="BriveVik.Maps.Providers.AssemblyGlobalProperties.DefaultDrawingQuality"/>.
        /// </summary>
        public static BriveVik.Maps.Providers.AssemblyGlobalProperties.DrawingQuality DefaultDrawingQuality
        {
            get { return BriveVik.Maps.Providers.AssemblyGlobalProperties.DefaultDrawingQuality; }
            set { BriveVik.Maps.Providers.AssemblyGlobalProperties.DefaultDrawingQuality = value; }
        }
    }
}
