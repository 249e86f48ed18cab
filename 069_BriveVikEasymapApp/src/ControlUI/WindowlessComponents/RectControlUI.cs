using BriveVik.Easymap.App.Doc.Attributes;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents
{
	/// <summary>
	/// Control UI of a rectangle element.
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class RectControlUI : WindowlessComponentControlUI
	{
	}
}
