using BriveVik.Maps.Providers;

namespace BriveVik.WindowlessComponents.Special.GeoTiff.Physical.Browsing
{
    /// <summary>
    /// The GeoTIFF format for browsing: a folder's ".tif"/".tiff" files are listed as additional
    /// raster layers (see <see cref="GeoTiffBrowser"/>); the layer itself is made by the GeoTIFF factory.
    /// </summary>
    public class GeoTiffGeoFormat : GenericGeoDataFormat
    {
        public static GeoTiffGeoFormat Instance { get; } = new GeoTiffGeoFormat();

        protected GeoTiffGeoFormat()
            : base("GEOTIFF", GeoTiff_Resources.Rasterbilder, null, GeoFormatCapabilities.CanBrowse)
        {
            DefaultFileExtension = ".tif";
            MapBrowserFactory = args => CreateMapBrowserRawAndInititialize(() => new GeoTiffBrowser(this), args);
        }
    }
}
