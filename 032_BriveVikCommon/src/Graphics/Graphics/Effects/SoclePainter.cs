/*
 * Paints a raised base under a path: each subpath is split into straight segments between
 * consecutive path points, and every segment touching the vertically enlarged clip bounds is
 * filled as a band reaching offset units upward. Segments are drawn in descending order of their
 * smallest Y, so higher edges paint over lower ones. Steep segments get a lighter or darker shade
 * by slope direction; others use the base color.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common;

namespace BriveVik.Common.Graphics.Graphics.Effects {
	public static class SoclePainter {

		private class _Line {
			public PointF From { get; set; }
			public PointF To { get; set; }

			public static int Compare(_Line l1, _Line l2) {
                // Negated comparison orders by larger minimum Y first.
                return -Math.Min(l1.From.Y, l1.To.Y).CompareTo(Math.Min(l2.From.Y, l2.To.Y));
			}

			float DY {
				get {
					return this.To.Y - this.From.Y;
				}
			}

			float DX {
				get {
					return this.To.X - this.From.X;
				}
			}

			public RectangleF Bounds {
				get {
					return new RectangleF(
						Math.Min(this.From.X, this.To.X),
						Math.Min(this.From.Y, this.To.Y),
						Math.Abs(this.From.X - this.To.X),
						Math.Abs(this.From.Y - this.To.Y)
					);
				}
			}

			public int Category {
				get {
					if (Math.Abs(this.DY) > Math.Abs(this.DX)) {
						// A vertical segment such as (0,0) to (0,5) has DX sign 0 and DY sign 1,
						// so it yields 1.
						if (Math.Sign(this.DX) != Math.Sign(this.DY)) {
							return 1;
						}
						else {
							return -1;
						}
					}
					return 0;
				}
			}

			public PointF[] GetSchattenPoly(float offsetY) {
				return new PointF[] {
				this.From,
				this.To,
				new PointF(this.To.X, this.To.Y+offsetY),
				new PointF(this.From.X, this.From.Y+offsetY)
			};
			}
		}

		public static void Draw3DSocle(IGraphics g, IGraphicsPath gp, float offset, Color color, float colorDifference=10) {
			SolidBrush brushC1 = new SolidBrush(color);
			SolidBrush brushC2 = new SolidBrush(brushC1.Color.Light(colorDifference));
			SolidBrush brushC3 = new SolidBrush(brushC1.Color.Dark(colorDifference));

			var gpi = new GraphicsPathIterator(gp);
			int start, end;
			bool isClosed;
			PointF[] points = gp.PathPoints;
			List<_Line> lines = new List<_Line>(points.Length);
			var cb = g.ClipBounds;

			// The bands extend offset units vertically, so segments just outside the clip can
			// still reach into it.
			cb.Inflate(0f, offset);

			float odPP = 1/MatrixExtensions.GetScaleX(g.Transform);

			for (int i = 0; i < gpi.SubpathCount; i++) {
				gpi.NextSubpath(out start, out end, out isClosed);
				// Closed subpaths get one extra segment, which wraps from end back to start.
				int stop = isClosed ? end + 1 : end;

				for (int j = start; j < stop; j++) {
					_Line l = new _Line { From = points[j], To = points[j < end ? j + 1 : start] };
					if (cb.IntersectsWith(l.Bounds)) { lines.Add(l); }
				}
			}

			lines.Sort(_Line.Compare);
			// Saving the state keeps the SmoothingMode change from leaking to the caller.
			var state = g.Save();

			try {
				g.SmoothingMode = SmoothingMode.HighQuality;
				foreach (_Line l in lines) {
					Brush oc = brushC1;
					if (l.Category < 0) {
						oc = brushC3;
					}
					else if (l.Category > 0) {
						oc = brushC2;
					}

                    g.FillPolygon(oc, l.GetSchattenPoly(-offset));
				}
			}
			finally {
				g.Restore(state);
				gpi.Dispose();
				brushC1.Dispose();
				brushC2.Dispose();
				brushC3.Dispose();
			}
		}
	}
}
