using System;
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.Creation.Snapping
{
	public class RasterPointSnapper : IPointSnapper
	{
		public RasterPointSnapper()
		{
		}

		protected SizeF RasterSize { get; set; }

		/// <summary>
		/// Rundet die Koordinaten des Punkts auf das Raster.
		/// </summary>
		public PointF Snap(PointF p)
		{
			// Empty needs both sizes zero. If only one is zero, that axis passes through unchanged
			// via the float overload.
			if (RasterSize.IsEmpty)
			{
				return p;
			}

			var snappedPoint = new PointF(Snap(p.X, RasterSize.Width), Snap(p.Y, RasterSize.Height));
			return snappedPoint;
		}

		/// <summary>
		/// A method that takes a value and rounds it to a specific interval.
		/// </summary>
		private static float Snap(float value, float snap)
		{
			if (snap == 0)
				return value;
			else
				return (float)Math.Round((double)value / snap) * snap;
		}
	}

	
}
