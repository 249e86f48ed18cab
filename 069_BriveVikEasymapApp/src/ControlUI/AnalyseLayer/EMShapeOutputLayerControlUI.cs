using BriveVik.Easymap.App.Doc.Attributes;

namespace BriveVik.Easymap.App.ControlUI.AnalyseLayer
{
	/// <summary>
	/// Control UI of a shape output layer.
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class EMShapeOutputLayerControlUI : EMAnalysisLayerControlUI
	{
	}
}
