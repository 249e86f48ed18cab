
namespace BriveVik.WindowlessComponents.Special.Predefined.Table
{
	/// <summary>
	/// A design value.
	/// Legt fest, ob um die einzelnen Zellen Rahmen gezeichnet werden sollen.
	/// </summary>
	public enum CellFrameStyles
	{
		DrawNoFrames,
		DrawAllFrames,
		VerticalLinesOnly,
		HorizontalLinesOnly,
		VerticalLinesOnlyWithBoundary,
		HorizontalLinesOnlyWithBoundary,
		/// <summary>
		/// Default is an alias of DrawAllFrames.
		/// </summary>
		Default = DrawAllFrames
	}
}
