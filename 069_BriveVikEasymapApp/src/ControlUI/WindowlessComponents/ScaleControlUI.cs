using BriveVik.Easymap.App.Doc.Attributes;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents
{
	/// <summary>
	/// Control UI of a scale bar (km scale).
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class ScaleControlUI : WindowlessComponentControlUI
	{
	}
}
