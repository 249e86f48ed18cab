using BriveVik.Easymap.App.Doc.Attributes;

namespace BriveVik.Easymap.App.ControlUI.AnalyseLayer
{
	/// <summary>
	/// Control UI of a line colouring layer.
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class EMLinienfaerbungLayerControlUI : EMAnalysisLayerControlUI
	{
	}
}
