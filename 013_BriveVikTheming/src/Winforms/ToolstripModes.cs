namespace BriveVik.Theming.Winforms {
	/// <summary>
	/// Picks both the shared renderer and whether ToolBar or CaptionBar colours apply.
	/// </summary>
	public enum ToolstripModes {
		MainWindowToolstrip,
		DockingWindowToolstrip,
		DialogButtons,
		/// <summary>
		/// Dialog control strips that never take the focus; they get a renderer of their own.
		/// </summary>
		NoFocus,
		Default = MainWindowToolstrip,
		Alternate = DockingWindowToolstrip,
		Flat = DockingWindowToolstrip,
		FormControls = DockingWindowToolstrip,
		SystemOrTable = DockingWindowToolstrip,
		Tools = DockingWindowToolstrip
	}
}
