/*
 * Dash patterns a line can be drawn with, plus Custom for patterns outside the presets.
 */
namespace BriveVik.Drawing.Drawing2D
{
	public enum DashStyle
	{
		Solid,
		Dash,
		Dot,
		DashDot,
		DashDotDot,
		Custom
	}
}
