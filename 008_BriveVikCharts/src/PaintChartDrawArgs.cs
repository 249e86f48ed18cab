/*
 * Carries a per-paint flag that asks pie painting to draw contours only.
 */
namespace BriveVik.Charts
{
	public class PaintChartDrawArgs
	{
		public bool DrawContourOnly;
	}
}
