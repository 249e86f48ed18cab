using BriveVik.Easymap.App.Doc.Attributes;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents
{
	/// <summary>
	/// Control UI of a raster layer of user-defined Mercator tiles.
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class UserDefinedMercatorRasterLayerControlUI : BaseRasterLayerUI
	{
		/// <summary>
		/// Checks which optional features (WMS and WMTS import of
		/// EMUserDefinedMercatorRasterLayer) may be offered before such a layer is created. The
		/// licence rule that would allow them is not known here, so nothing is switched on: both
		/// imports keep their current state (off unless set elsewhere).
		/// </summary>
		public static void CheckAllowedFeatures()
		{
		}
	}
}
