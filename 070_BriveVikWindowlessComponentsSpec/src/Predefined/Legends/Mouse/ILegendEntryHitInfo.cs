/*
 * Resolves a point to the legend builder hit information found at that point.
 */
using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse
{
	public interface ILegendEntryHitInfo
	{
		LegendBuilderHitInfo GetHitInfosForPoint(PointF pt);
	}
}
