using System;
using System.Collections.Generic;

namespace BriveVik.Drawing.Drawing2D.Internal
{
	/// <summary>
	/// Builds a path from the point and type arrays of a PathData (GDI+ path point types), through
	/// the IGraphicsPath members only, so every back end can use it.
	/// </summary>
	public static class GraphicsPathConstruction
	{
		/// <summary>
		/// Adds the figures described by points and types to path. Each Start point opens a figure;
		/// runs of line points and of Bezier points (three per curve) continue it; the
		/// CloseSubpath flag closes it.
		/// </summary>
		public static void InitializePath(IGraphicsPath path, PointF[] points, byte[] types)
		{
			if (path == null)
				throw new ArgumentNullException(nameof(path));
			if (points == null)
				throw new ArgumentNullException(nameof(points));
			if (types == null)
				throw new ArgumentNullException(nameof(types));
			if (points.Length != types.Length)
				throw new ArgumentException("points and types differ in length.");

			int i = 0;
			PointF current = new PointF();
			while (i < points.Length)
			{
				var kind = (PathPointType)(types[i] & (byte)PathPointType.PathTypeMask);
				if (kind == PathPointType.Start)
				{
					current = points[i];
					path.StartFigure(current);
					if ((types[i] & (byte)PathPointType.CloseSubpath) != 0)
						path.CloseFigure();
					i++;
					continue;
				}

				// A run of points of the same kind that ends at a closing point or before a change
				// of kind.
				var run = new List<PointF>();
				bool close = false;
				while (i < points.Length && (PathPointType)(types[i] & (byte)PathPointType.PathTypeMask) == kind)
				{
					run.Add(points[i]);
					close = (types[i] & (byte)PathPointType.CloseSubpath) != 0;
					i++;
					if (close)
						break;
				}

				if (kind == PathPointType.Bezier)
				{
					// Bezier points come in threes; the curves start at the current point.
					int usable = run.Count - run.Count % 3;
					if (usable > 0)
					{
						var bez = new PointF[usable + 1];
						bez[0] = current;
						run.CopyTo(0, bez, 1, usable);
						path.AddBeziers(bez, true);
					}
				}
				else
				{
					path.AddLines(run.ToArray(), true);
				}

				current = run[run.Count - 1];
				if (close)
					path.CloseFigure();
			}
		}
	}
}
