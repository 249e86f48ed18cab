/*
 * Reuses the special raster layer factory unchanged for the map-API tiles raster layer and its
 * control UI.
 */
using BriveVik.Easymap.Controls.WindowlessComponents;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents;

class EMMapApiTilesRasterLayerFactory : EMSpecialRasterLayerFactory<EMMapApiTilesRasterLayer, ControlUI.WindowlessComponents.EMMapApiTilesRasterLayerControlUI>
{
}
