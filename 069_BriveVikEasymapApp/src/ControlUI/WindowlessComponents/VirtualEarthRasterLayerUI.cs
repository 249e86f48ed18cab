using BriveVik.Easymap.App.Doc.Attributes;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents
{
	/// <summary>
	/// Control UI of a tiled web-map raster layer (Virtual Earth, Maps For Free).
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class VirtualEarthRasterLayerUI : BaseRasterLayerUI
	{
	}
}
