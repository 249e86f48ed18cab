using BriveVik.Easymap.App.Doc.Attributes;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents
{
	/// <summary>
	/// Control UI of a plain (scriptable) text element.
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class TextControlUI : WindowlessComponentControlUI
	{
	}
}
