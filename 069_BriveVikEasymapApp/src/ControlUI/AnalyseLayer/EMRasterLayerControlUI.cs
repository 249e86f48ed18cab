using BriveVik.Easymap.App.Doc.Attributes;

namespace BriveVik.Easymap.App.ControlUI.AnalyseLayer
{
	/// <summary>
	/// Control UI of a raster analysis layer.
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class EMRasterLayerControlUI : EMAnalysisLayerControlUI
	{
	}
}
