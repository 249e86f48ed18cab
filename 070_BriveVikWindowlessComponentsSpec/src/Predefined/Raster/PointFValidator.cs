/*
 * Checks that a float, or both coordinates of a PointF, are finite: neither NaN nor positive or
 * negative infinity.
 */
using System.Drawing;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster
{
	public static class PointFValidator
	{
		public static bool IsValid(float f)
		{
			return !float.IsNaN(f) && !float.IsInfinity(f);
		}
		public static bool IsValid(PointF pt)
		{
			return IsValid(pt.X) && IsValid(pt.Y);
		}
	}
}
