/*
 * How corners between joined line segments are shaped, including a clipped miter.
 */
namespace BriveVik.Drawing.Drawing2D
{
	public enum LineJoin
	{
		Miter,
		Bevel,
		Round,
		MiterClipped
	}
}
