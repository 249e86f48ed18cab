/*
 * Holds a line's coordinates with an inflate amount; OptionalBoundingBox is set only by the second
 * constructor and otherwise stays null.
 */
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.Masks.RegionFuncs
{
	public class DrawnLine
	{
		public DrawnLine(PointF[] coordinates, float inflate)
		{
			this.Coordinates = coordinates;
			Inflate = inflate;
		}

		public DrawnLine(PointF[] coordinates, RectangleF coordinateBounds, float inflate) : this(coordinates, inflate)
		{
			OptionalBoundingBox = coordinateBounds;
		}

		public PointF[] Coordinates { get; internal set; }

		public RectangleF? OptionalBoundingBox { get; internal set; }

		public float Inflate { get; internal set; }
	}
}
