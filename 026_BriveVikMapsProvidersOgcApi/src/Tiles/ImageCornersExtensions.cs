using BriveVik.Drawing;
using BriveVik.Maps.Providers.Coordinates;
using BriveVik.Maps.Providers.Coordinates.Internal;

namespace BriveVik.Maps.Providers.OgcApi.Tiles
{
	public static class ImageCornersExtensions
	{
		/// <summary>
		/// Schnittmenge ohne Projektionsmathematik, erwartet vergleichbare Projektionen.
		/// </summary>
		/// <param name="ic1"></param>
		/// <param name="ic2"></param>
		/// <returns></returns>
		public static bool IntersectsWith(this ImageCorners ic1, ImageCorners ic2)
		{
			// Compares the corner rings directly, so both must be in the same coordinate system.
			return IntersectionHelper.Intersects(ic1.Points, ic2.Points);
		}


		/// <summary>
		/// Schnittmenge ohne Projektionsmathematik, erwartet vergleichbare Projektionen.
		/// </summary>
		/// <param name="ic1"></param>
		/// <param name="frt"></param>
		/// <returns></returns>
		public static bool IntersectsWith(this ImageCorners ic1, RectangleF frt)
		{
			// The rectangle is converted to its corner points and tested the same way as two
			// ImageCorners.
			return IntersectionHelper.Intersects(ic1.Points, frt.ToPoints());
		}

	}
}
