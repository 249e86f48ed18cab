using BriveVik.Maps.Providers.OgcApi.PhysicalMap;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents;

/// <summary>
/// WMTS configuration file map as the program creates it through EMWmtsConfigFileGeoFormat.
/// </summary>
class EMWmtsConfigFilePhysicalMap : WmtsConfigFilePhysicalMap
{
}
