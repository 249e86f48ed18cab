using System;
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Projection;

namespace BriveVik.WindowlessComponents.Special.TypeConverter
{
	/// <summary>
	/// Treats two projections as equal when, over the given lat/lon bounds, one is the other up to
	/// an affine transform (a shift such as false easting/northing, a scale or a rotation). The
	/// exact comparison is <see cref="ProjectionComparer"/>.
	/// </summary>
	public class ProjectionAffineEqualityComparer : IEqualityComparer<SpatialReference>
	{
		/// <summary>Allowed deviation, relative to the extent of the projected sample points.</summary>
		private const double RelativeTolerance = 1e-6;

		private readonly RectangleF m_latLonBounds;

		public ProjectionAffineEqualityComparer(RectangleF latLonBounds)
		{
			m_latLonBounds = latLonBounds;
		}

		public bool Equals(SpatialReference x, SpatialReference y)
		{
			if (ReferenceEquals(x, y))
				return true;
			if (x == null || y == null)
				return false;
			if (ProjectionComparer.Instance.Equals(x, y))
				return true;

			PointF[] samples = GetSamplePoints();
			PointF[] px, py;
			try
			{
				px = Project(x, samples);
				py = Project(y, samples);
			}
			catch (Exception)
			{
				return false;
			}
			if (px == null || py == null)
				return false;

			// The affine map is fixed by the first three samples (three corners) and checked on the rest.
			if (!SolveAffine(px, py, out double[] a))
				return false;

			double extent = 0;
			foreach (var p in py)
				extent = Math.Max(extent, Math.Max(Math.Abs(p.X), Math.Abs(p.Y)));
			double tol = Math.Max(extent, 1.0) * RelativeTolerance;

			for (int i = 3; i < px.Length; i++)
			{
				double tx = a[0] * px[i].X + a[1] * px[i].Y + a[2];
				double ty = a[3] * px[i].X + a[4] * px[i].Y + a[5];
				if (Math.Abs(tx - py[i].X) > tol || Math.Abs(ty - py[i].Y) > tol)
					return false;
			}
			return true;
		}

		public int GetHashCode(SpatialReference obj)
		{
			// Affine-equal projections may differ in every parameter, so no useful hash exists.
			return 0;
		}

		private PointF[] GetSamplePoints()
		{
			RectangleF r = m_latLonBounds;
			if (r.IsEmpty)
				r = new RectangleF(-10, 40, 20, 15);
			float cx = r.Left + r.Width / 2, cy = r.Top + r.Height / 2;
			return new[]
			{
				new PointF(r.Left, r.Top), new PointF(r.Right, r.Top), new PointF(r.Left, r.Bottom),
				new PointF(r.Right, r.Bottom), new PointF(cx, cy),
				new PointF(cx, r.Top), new PointF(r.Left, cy), new PointF(r.Right, cy), new PointF(cx, r.Bottom),
			};
		}

		private static PointF[] Project(SpatialReference target, PointF[] latLon)
		{
			Projection.Projection proj = ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, target);
			if (proj == null)
				return null;
			var result = new PointF[latLon.Length];
			for (int i = 0; i < latLon.Length; i++)
			{
				result[i] = proj.Transform(latLon[i], new PointF(float.NaN, float.NaN), false);
				if (float.IsNaN(result[i].X) || float.IsNaN(result[i].Y))
					return null;
			}
			return result;
		}

		/// <summary>Solves dst = A * src for the first three point pairs (a0..a2 for x, a3..a5 for y).</summary>
		private static bool SolveAffine(PointF[] src, PointF[] dst, out double[] a)
		{
			a = null;
			double x0 = src[0].X, y0 = src[0].Y, x1 = src[1].X, y1 = src[1].Y, x2 = src[2].X, y2 = src[2].Y;
			double det = x0 * (y1 - y2) - y0 * (x1 - x2) + (x1 * y2 - x2 * y1);
			if (Math.Abs(det) < 1e-12)
				return false;
			double[] Solve(double u0, double u1, double u2)
			{
				double p = (u0 * (y1 - y2) - y0 * (u1 - u2) + (u1 * y2 - u2 * y1)) / det;
				double q = (x0 * (u1 - u2) - u0 * (x1 - x2) + (x1 * u2 - x2 * u1)) / det;
				double r = (x0 * (y1 * u2 - y2 * u1) - y0 * (x1 * u2 - x2 * u1) + u0 * (x1 * y2 - x2 * y1)) / det;
				return new[] { p, q, r };
			}
			var ax = Solve(dst[0].X, dst[1].X, dst[2].X);
			var ay = Solve(dst[0].Y, dst[1].Y, dst[2].Y);
			a = new[] { ax[0], ax[1], ax[2], ay[0], ay[1], ay[2] };
			return true;
		}
	}
}
