/*
 * Cap shapes for dash ends; the values skip 1, running 0, 2, 3.
 */
namespace BriveVik.Drawing.Drawing2D
{
	public enum DashCap
	{
		Flat		= 0,
		Round		= 2,
		Triangle	= 3
	}
}
