/*
 * Applies the application defaults to new Maps For Free raster layers, which are edited through
 * the shared VirtualEarthRasterLayerUI type.
 */
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using BriveVik.Maps.Providers;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Projection;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents
{
	public class MapsForFreeRasterLayerFactory : RasterLayerFactory<MapsForFreeRasterLayer, VirtualEarthRasterLayerUI>
    {
        protected override void InitWithAppDefaults(WindowlessComponent wc)
        {
            base.InitWithAppDefaults(wc);

            RasterLayer rl = wc as RasterLayer;

            if (rl != null)
            {
                rl.Caption = "Maps For Free";
                rl.FillGeographicArea = true;
                  
                // Puts the layer first in its parent's child list. This needs rl.Parent to be set
                // when the defaults run.
                rl.Parent.Childs.MoveToBegin(rl);
            }
        }
    }
}
