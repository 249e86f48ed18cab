/*
 * Where a pen's stroke sits relative to the outline it draws.
 */
namespace BriveVik.Drawing.Drawing2D
{
	public enum PenAlignment
	{
		Center,
		Inset,
		Outset,
		Left,
		Right,
	}
}
