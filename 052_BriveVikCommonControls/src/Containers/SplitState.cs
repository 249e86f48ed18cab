namespace BriveVik.Common.Controls.Containers
{
	/// <summary>
	/// How an <see cref="ExpandableSplitter"/> shows its panels: both, or only the second one with
	/// the first collapsed. The callers name the two states in several ways; those names are the
	/// same two values.
	/// </summary>
	public enum SplitState
	{
		/// <summary>Both panels are shown.</summary>
		Normal = 0,
		normal = Normal,
		Panel2MinimumSize = Normal,

		/// <summary>The first panel is collapsed; the second fills the splitter.</summary>
		Panel2Only = 1,
		Panel2Visible = Panel2Only,
		MinimizePanel1 = Panel2Only,
		expand1 = Panel2Only
	}
}
