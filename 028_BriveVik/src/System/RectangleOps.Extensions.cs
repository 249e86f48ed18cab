using System.Drawing;
using System.Drawing.Drawing2D;

namespace System {
	/// <summary>
	/// Stellt für die Klasse Rectangle[F] Erweiterungsmethoden bereit.
	/// </summary>
	public static class RectangleOps {
		public static Point GetCenter (this Rectangle rt) {
			// Integer division drops the remainder, so a 5-wide rectangle at X 0 has its center at
			// 2.
			return new Point(rt.Left + rt.Width / 2, rt.Top + rt.Height / 2);
		}

		public static PointF GetCenter (this RectangleF rt) {
			return new PointF(rt.Left + rt.Width / 2, rt.Top + rt.Height / 2);
		}

		public static PointF GetTopLeft (this RectangleF rt) {
			return new PointF(rt.Left, rt.Top);
		}

		public static PointF GetBottomRight (this RectangleF rt) {
			return new PointF(rt.Right, rt.Bottom);
		}

		/// <summary>
		/// Vergibt der frt eine neue Position so, dass die neue Position horizontal gespiegelt ist (in Bezug auf die Ursprungs-Position der frt.), aber die Breite gleich bleibt.
		/// </summary>
		public static RectangleF Flip (System.Drawing.RectangleF frt) {
			// Covers the same area but is anchored at the bottom edge with a negative height:
			// (0,10,w,20) becomes (0,30,w,-20).
			return new RectangleF(frt.Left, frt.Top + frt.Height, frt.Width, -frt.Height);
		}

		/// <summary>
		/// Vergibt der frt eine neue Position so, dass diese neue Position vertikal gespiegelt ist (in Bezug auf die Ursprungs-Position der frt.), aber die Breite gleich bleibt.
		/// </summary>
		public static RectangleF Mirror (System.Drawing.RectangleF frt) {
			// Covers the same area but is anchored at the right edge with a negative width:
			// (10,0,20,h) becomes (30,0,-20,h).
			return new RectangleF(frt.Left + frt.Width, frt.Top, -frt.Width, frt.Height);
		}

		/// <summary>
		/// Spiegelt das die vertikale Dimension auf der horizontalen und umgekehrt.
		/// </summary>
		public static RectangleF SwapXY (this RectangleF frt) {
			// Swapping position and extents mirrors the rectangle across the line y = x.
			return new RectangleF(frt.Y, frt.X, frt.Height, frt.Width);
		}

		/// <summary>
		/// Gibt die normalisierte Form des Rects zurück; d.h., ist die Breite negativ, wird das Rect horizontal gespiegelt, ist die vertikale Dimension negativ, wird es vertikal gespiegelt.
		/// </summary>
		public static RectangleF GetNormalized (this RectangleF frt) {
			// Mirror and Flip turn a negative extent positive while covering the same area:
			// (30,0,-20,h) gives (10,0,20,h). Zero extents are left as they are.
			var frt_norm = frt;

			if (frt_norm.Width < 0) {
				frt_norm = Mirror(frt_norm);
			}

			if (frt_norm.Height < 0) {
				frt_norm = Flip(frt_norm);
			}

			return frt_norm;
		}

		/// <summary>
		/// Vergibt der frt eine neue Position so, dass die neue Position horizontal gespiegelt ist (in Bezug auf die Ursprungs-Position der frt.), aber die Breite gleich bleibt.
		/// </summary>
		public static Rectangle Flip (System.Drawing.Rectangle frt) {
			return new Rectangle(frt.Left, frt.Top + frt.Height, frt.Width, -frt.Height);
		}

		/// <summary>
		/// Vergibt der frt eine neue Position so, dass diese neue Position vertikal gespiegelt ist (in Bezug auf die Ursprungs-Position der frt.), aber die Breite gleich bleibt.
		/// </summary>
		public static Rectangle Mirror (System.Drawing.Rectangle frt) {
			return new Rectangle(frt.Left + frt.Width, frt.Top, -frt.Width, frt.Height);
		}

		/// <summary>
		/// Gibt ein neues Rectangle zurück, bei dem das frt in der Art verschoben ist, dass das neue frt in der Mitte des Punktes fpt liegt.
		/// </summary>
		public static RectangleF CenterOn (this RectangleF frt, PointF fpt) {
			// Only the position changes. A 10x4 rectangle centered on (50,50) becomes
			// (45,48,10,4).
			return new RectangleF(fpt.X - frt.Width / 2, fpt.Y - frt.Height / 2, frt.Width, frt.Height);
		}

		/// <summary>
		/// Converts from world to device coordinates.
		/// </summary>
		public static RectangleF TransformRect (this RectangleF src, Graphics g) {
			return TransformRect(src, g, CoordinateSpace.Device);
		}

		/// <summary>
		/// Erstellt eine Kopie des angegeben <paramref name="src"/> RectangleF. Die Koordinaten darin gelten im WorldSpace und werden umgerechnet in den <paramref name="csDestination"/> des Graphics-Objektes.
		/// </summary>
		public static RectangleF TransformRect (this RectangleF src, Graphics g, CoordinateSpace csDestination) {
			if (g == null) {
				throw new ArgumentNullException("g");
			}

			// Only two corners are transformed. Under rotation the result is the box spanned by
			// those two points, not the bounds of all four. Width and height can come out negative
			// here, unlike in the Matrix overload.
			var pts = new PointF[2];
			pts[0] = new PointF(src.Left, src.Top);
			pts[1] = new PointF(src.Right, src.Bottom);

			g.TransformPoints(csDestination, CoordinateSpace.World, pts);

			return new RectangleF(pts[0].X, pts[0].Y, pts[1].X - pts[0].X, pts[1].Y - pts[0].Y);
		}

		/// <summary>
		/// Erstellt eine Kopie des angegebenen <paramref name="src"/> RectangleF-Objektes. Die Koordinaten darin gelten im WorldSpace und werden umgerechnet in den CoordinateSpace des <paramref name="m"/> Matrix-Objektes.
		/// </summary>
		public static RectangleF TransformRect (this RectangleF src, Matrix m) {
			if (m == null) {
				throw new ArgumentNullException("m");
			}

			if (m.IsIdentity) {
				return src;
			}

			var rect = src;
			var pts = new System.Drawing.PointF[2];
			pts[0] = new System.Drawing.PointF(rect.Left, rect.Top);
			pts[1] = new System.Drawing.PointF(rect.Right, rect.Bottom);

			m.TransformPoints(pts);

			// These swaps keep width and height non-negative whatever sign the matrix gives each
			// axis, for example with a matrix that flips Y.
			if (pts[0].Y > pts[1].Y) {
				// Wird die Matrix aus dem Inversen einer auf das Zeichnen aufgebauten Matrix gewonnen, kann es hier zu kategorialen Fehlern kommen, wenn eine
				// rauszuberechnende Dimension rechenungenauigkeitsbedingt minimal kleiner 0 wird. Die Swaps behandeln das.
				var ytmp = pts[0].Y;
				pts[0].Y = pts[1].Y;
				pts[1].Y = ytmp;
			}
			if (pts[0].X > pts[1].X) {
				var xtmp = pts[0].X;
				pts[0].X = pts[1].X;
				pts[1].X = xtmp;
			}
			var res = new RectangleF(pts[0].X, pts[0].Y, pts[1].X - pts[0].X, pts[1].Y - pts[0].Y);

			return res;
		}

		public static RectangleF ToRectangleF (this Rectangle src) {
			return new RectangleF(src.X, src.Y, src.Width, src.Height);
		}

		/// <summary>
		/// True when either extent is zero. Negative extents count as non-empty.
		/// </summary>
		public static bool IsAreaEmpty (this RectangleF src) {
			return (src.Height == 0 || src.Width == 0);
		}

		#region Inflate
		/// <summary>
		/// Moves X left and widens by the same amount, so Right stays fixed. A negative value
		/// shrinks the rectangle. The struct is passed by value, so the caller's rectangle is
		/// untouched.
		/// </summary>
		public static Rectangle InflateLeft (this Rectangle src, int width) {
			src.X -= width;
			src.Width += width;
			return src;
		}

		public static RectangleF InflateLeft (this RectangleF src, float width) {
			src.X -= width;
			src.Width += width;
			return src;
		}

		/// <summary>
		/// Moves Y up and grows the height by the same amount, so Bottom stays fixed.
		/// </summary>
		public static Rectangle InflateTop (this Rectangle src, int height) {
			src.Y -= height;
			src.Height += height;
			return src;
		}
		#endregion
	}
}
