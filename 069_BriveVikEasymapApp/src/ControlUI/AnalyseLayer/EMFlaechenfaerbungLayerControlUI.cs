using BriveVik.Easymap.App.Doc.Attributes;

namespace BriveVik.Easymap.App.ControlUI.AnalyseLayer
{
	/// <summary>
	/// Control UI of a area colouring layer.
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class EMFlaechenfaerbungLayerControlUI : EMAnalysisLayerControlUI
	{
	}
}
