using BriveVik.Easymap.App.Doc.Attributes;

namespace BriveVik.Easymap.App.ControlUI
{
	/// <summary>
	/// Control UI of the scale ranges explorer (Maßstabsbereiche). The ScaleExplorer is a content
	/// explorer showing the scale column, so it docks and carries out scale changes like the
	/// content explorer.
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class ScaleExplorerControlUI : InhaltExplorerControlUI
	{
		public ScaleExplorerControlUI()
			: base()
		{
			TraceCreation($"{nameof(ScaleExplorerControlUI)}()");
		}
	}
}
