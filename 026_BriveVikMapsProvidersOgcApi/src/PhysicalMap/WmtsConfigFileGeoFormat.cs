/*
 * Defines the geo data format "WMTS_CONFIG_FILE", titled by the Rasterkacheln resource, with
 * open-run and browse capabilities. Opening creates a WmtsConfigFilePhysicalMap and browsing
 * creates a WmtsConfigFileBrowser, each through the base create-and-initialize helpers. Instance
 * holds a shared object, and the protected constructor leaves room for subclasses.
 */
using BriveVik.Geometry;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.OgcApi.PhysicalMap.Browsing;
using BriveVik.Maps.Providers.OgcApi.Properties;
using BriveVik.Maps.Providers.OgcApi.Wmts.Model;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.OgcApi.PhysicalMap
{
  public class WmtsConfigFileGeoFormat : GenericGeoDataFormat
  {
    public const int GEOLEVEL_WMTSCONFIG = 117;
    public static WmtsConfigFileGeoFormat Instance { get; } = new WmtsConfigFileGeoFormat();
    protected WmtsConfigFileGeoFormat() : base("WMTS_CONFIG_FILE",
      Properties.Resources.Rasterkacheln, args => CreatePhysicalMapRawAndInititialize(() => new WmtsConfigFilePhysicalMap(), args),
      GeoFormatCapabilities.OpenRun | GeoFormatCapabilities.CanBrowse)
    {
      DefaultContentID = GEOLEVEL_WMTSCONFIG;
      DefaultFileExtension = ".wmts";
      // Every browse request builds a new WmtsConfigFileBrowser, which the base helper initializes
      // with that request's arguments.
      MapBrowserFactory = (args) => CreateMapBrowserRawAndInititialize(
          () => new WmtsConfigFileBrowser(),
          args);
    }
  }
}
