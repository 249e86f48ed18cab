/*
 * Replaces the WMTS configuration file format's physical map factory so that it creates the app's
 * own physical map type, reached through one static instance.
 */
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.OgcApi.PhysicalMap;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents;

class EMWmtsConfigFileGeoFormat : WmtsConfigFileGeoFormat
{
  protected EMWmtsConfigFileGeoFormat()
  {
    SetPhysicalMapFactory(
        (_args) =>
        {
          return GenericGeoDataFormat.CreatePhysicalMapRawAndInititialize(() => new EMWmtsConfigFilePhysicalMap(), _args);
        });
  }

  public static new EMWmtsConfigFileGeoFormat Instance { get; } = new();
}
