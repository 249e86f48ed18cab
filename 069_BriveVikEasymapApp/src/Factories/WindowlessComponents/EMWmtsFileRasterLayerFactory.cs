using BriveVik.Easymap.Controls.WindowlessComponents;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents;

/// <summary>
/// Binds the generic special raster layer factory to the layer of a WMTS configuration file.
/// </summary>
class EMWmtsFileRasterLayerFactory : EMSpecialRasterLayerFactory<EMWmtsFileRasterLayer, ControlUI.WindowlessComponents.UserDefinedMercatorRasterLayerControlUI>
{
}
