using BriveVik.Easymap.App.Doc.Attributes;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents
{
	/// <summary>
	/// Control UI of a raster layer of user-defined Mercator tiles.
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class UserDefinedMercatorRasterLayerControlUI : BaseRasterLayerUI
	{
	}
}
