/*
 * Picks perspective or bilinear mapping for when a path is warped.
 */
namespace BriveVik.Drawing.Drawing2D
{
	public enum WarpMode
	{
		Perspective,
		Bilinear
	}
}
