using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.OgcApi.PhysicalMap;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents;

/// <summary>
/// WMTS configuration file map as the program creates it through EMWmtsConfigFileGeoFormat.
/// </summary>
class EMWmtsConfigFilePhysicalMap : WmtsConfigFilePhysicalMap
{
  protected override IGeoDataFormat GetGeoDataFormat()
  {
    return EMWmtsConfigFileGeoFormat.Instance;
  }

  /// <summary>
  /// The file and its layers are inserted as a WMTS raster layer, not as a geographic layer.
  /// </summary>
  protected override void UpdateBrowseResult(BrowseResult br)
  {
    br.customFactory = typeof(EMWmtsFileRasterLayerFactory);
  }
}
