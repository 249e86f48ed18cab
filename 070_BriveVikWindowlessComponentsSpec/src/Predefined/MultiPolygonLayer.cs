using System.Collections.Generic;
using BriveVik.Geometry;
using BriveVik.Drawing;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.WindowlessComponents.Special.Predefined {

	/// <summary>
	/// A layer of multi-polygons.
	/// </summary>
	public class MultiPolygonLayer : WindowlessComponent, IUseMirroredCoordinates {

		/// <summary>
		/// Retrieves the <see cref="List{T}"/> of <see cref="PolyPolygonF"/> that represent the polygons.
		/// </summary>
		public List<PolyPolygonF> Polygone {
			get {
				return m_polygone;
			}
		}
		private List<PolyPolygonF> m_polygone = new List<PolyPolygonF>();

		/// <summary>
		/// Overridden. Draws the border and fill.
		/// </summary>
		protected override void internalDrawContent(PaintArgs e) {
			base.internalDrawContent(e);

			// Divides by the horizontal scale of the current transform so each dot stays about 10
			// device pixels wide at any zoom. For example, a scale of 2 gives pointSize 5 in world
			// units. A zero scale yields infinity.
			float pointSize = 10.0f / e.Graphics.Transform.Elements[0];
			Font font = new Font("Arial", pointSize * 0.7f);

			StringFormat sf = new StringFormat();
			sf.Alignment = StringAlignment.Center;
			sf.LineAlignment = StringAlignment.Center;
			foreach (PolyPolygonF polygon in m_polygone) {
				using (IGraphicsPath path = polygon.GetPath(e.Graphics.DrawingFactory)) {
					if (Fill != null) {
						e.Graphics.FillPath(Fill, path);
					}

					if (Border != null) {
						e.Graphics.DrawPath(Border, path);
					}
				}

				// Dots and numbers are drawn after the fill and border so they stay on top. The
				// numbers restart at 0 for each polygon and show its point order.
				for (int i = 0; i < polygon.PolygonCount; i++) {
					PolygonF p = polygon.GetPolygon(i);

					PointF[] points = p.Points;
					for (int j = 0; j < p.PointCount; j++) {
						e.Graphics.FillEllipse(Brushes.White, points[j].X - pointSize / 2.0f, points[j].Y - pointSize / 2.0f, pointSize, pointSize);

						// Each label is drawn under a mirror around its own point so the number
						// reads upright, because the layer uses mirrored coordinates. BeginMirror
						// and EndMirror must stay paired around the call.
						Mirroring mirroring = new Mirroring();
						mirroring.BeginMirror(e.Graphics, points[j]);
						e.Graphics.DrawString(j.ToString() ?? "", font, Brushes.Black, points[j], sf);
						mirroring.EndMirror(e.Graphics);
					}
				}
			}
			sf.Dispose();
			font.Dispose();
		}

		/// <summary>
		/// Overridden. Overridden to do nothing.
		/// </summary>
		protected override void internalDrawBorder(PaintArgs e) {
		}

		/// <summary>
		/// Overridden. Overridden to do nothing.
		/// </summary>
		protected override void internalDrawFill(PaintArgs e) {
		}

		/// <summary>
		/// Overridden. Returns if the specified point is located inside the polygone.
		/// </summary>
		/// <param name="args">Arguments for the hit test.</param>
		/// <returns>Returns if the specified point is located within one of the polygons.</returns>
		public override bool HitTest(HitTestArgs args) {
			if (args.IgnoreWindowlessComponent(this)) {
				return false;
			}

			// The click point is moved into this layer's coordinates before testing. The finally
			// block undoes this on every exit, including the early true return.
			args.Transform(this, TransformMethod.Inverted);
			try {
				var point = args.Point;

				// An empty list never matches, so the method returns false.
				foreach (var polyPolygon in m_polygone) {
					if (polyPolygon.Contains(point)) {
						return true;
					}
				}

				return false;
			}
			finally {
				args.Retransform();
			}
		}
	}
}
