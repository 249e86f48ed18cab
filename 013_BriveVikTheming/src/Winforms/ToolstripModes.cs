namespace BriveVik.Theming.Winforms {
	/// <summary>
	/// Picks both the shared renderer and whether ToolBar or CaptionBar colours apply.
	/// </summary>
	public enum ToolstripModes {
		MainWindowToolstrip,
		DockingWindowToolstrip,
		DialogButtons
	}
}
