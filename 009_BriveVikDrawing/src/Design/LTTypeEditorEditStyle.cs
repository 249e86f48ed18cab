namespace BriveVik.Drawing.Design
{
	/// <summary>
	/// The values start at 1 to match the commented UITypeEditorEditStyle values.
	/// </summary>
	public enum LTTypeEditorEditStyle : int
	{
		None = 1,//System.Drawing.Design.UITypeEditorEditStyle.None
		Modal = 2,//System.Drawing.Design.UITypeEditorEditStyle.Modal,
		DropDown = 3,//System.Drawing.Design.UITypeEditorEditStyle.DropDown
		/// <summary>
		/// The editor is merged into the cell or field itself (no button, no drop-down); no UITypeEditorEditStyle counterpart.
		/// </summary>
		Merged = 4
	}
}
