namespace BriveVik.Common.Controls.RadioButtonGroups {
	public enum RadioButtonItemTypes {
		Default,
		/// <summary>
		/// Marks an item as a separator between groups rather than a choice.
		/// </summary>
		GroupSeparator,
		// Other name the callers use for the value above.
		RadioButton = Default
	}
}
