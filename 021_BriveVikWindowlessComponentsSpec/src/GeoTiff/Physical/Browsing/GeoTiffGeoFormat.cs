using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;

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
            : base("GEOTIFF", GeoTiff_Resources.Rasterbilder, args => CreatePhysicalMapRawAndInititialize(() => new GeoTiffPhysicalMap(), args), GeoFormatCapabilities.CanBrowse)
        {
            DefaultFileExtension = ".tif";
            MapBrowserFactory = args => CreateMapBrowserRawAndInititialize(() => new FactoryBrowser(this), args);
        }

        /// <summary>
        /// The listed files are inserted by the GeoTIFF factory, as an image layer.
        /// </summary>
        class FactoryBrowser : GeoTiffBrowser
        {
            public FactoryBrowser(GeoTiffGeoFormat geoFormat) : base(geoFormat)
            {
            }

            protected override void UpdateBrowseResult(BrowseResult br)
            {
                br.customFactory = typeof(GeoTiffFactory);
            }
        }
    }
}
