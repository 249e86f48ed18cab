/*
 * Directions a linear gradient can run: horizontal, vertical or either diagonal.
 */
namespace BriveVik.Drawing.Drawing2D
{
	public enum LinearGradientMode
	{
		Horizontal,
		Vertical,
		ForwardDiagonal,
		BackwardDiagonal,
	}
}
