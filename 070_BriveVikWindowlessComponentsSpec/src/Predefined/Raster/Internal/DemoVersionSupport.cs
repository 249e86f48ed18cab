/*
 * Draws DemoString semi-transparently along the diagonal of the visible part of
 * WindowlessComponent during painting, and draws nothing without a non-empty string, a component
 * and a parent. The caller's transform is saved first and restored in finally even if drawing
 * throws, and errors are only logged.
 */
using System;

using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Projection;
using BriveVik.Maps.Providers.OgcApi.Tiles;
using BriveVik.Geometry;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.Internal {
	class DemoVersionSupport {

		public string DemoString { get; set; }
		public WindowlessComponent WindowlessComponent { get; set; }

		public void DrawDemoString(PaintArgs e) {

			if(string.IsNullOrEmpty(this.DemoString))
				return;
			if(WindowlessComponent == null || WindowlessComponent.Parent == null)
				return;

			IGraphicsStateEx _gs = GraphicsStateHelper.SaveTransform(e.Graphics);

			try {
				RectangleF _bounds = this.WindowlessComponent.Location.Bounds;
				// The area is clipped to the parent's viewport, then mapped to device space and
				// clipped to the physical area, so the text covers only what is on screen.
				_bounds.Intersect(((WindowlessComponent)this.WindowlessComponent.Parent).Viewport.Bounds);
				_bounds = _bounds.TransformRect(e.Graphics.Transform);
				_bounds.Intersect(e.PhysicalBounds);
				Matrix _m = new Matrix();
				// The new matrix replaces the current transform, so drawing happens in device
				// coordinates; for a 400 x 300 area the rotation is -atan2(300, 400), about -36.87
				// degrees, around the centre.
				_m.RotateAt((float)(-Math.Atan2(_bounds.Height, _bounds.Width) * 180 / Math.PI), _bounds.GetCenter(), MatrixOrder.Prepend);
				e.Graphics.Transform = _m;
				// Em size shrinks with string length: 400 pixels wide and 10 characters gives 400
				// * 0.85 / 10 = 34.
				Font _f = new Font("Arial", _bounds.Width * 0.85f / this.DemoString.Length);
				Brush _b = new LinearGradientBrush(_bounds, Color.FromArgb(140, Color.White), Color.FromArgb(140, Color.Black), 90.0f);
				StringFormat _sf = (StringFormat)StringFormat.GenericTypographic.Clone();
				_sf.Alignment = StringAlignment.Center;
				_sf.LineAlignment = StringAlignment.Center;
				_sf.FormatFlags = _sf.FormatFlags | StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.NoClip;

				e.Graphics.DrawString(this.DemoString, _f, _b, _bounds, _sf);
			} catch(Exception _exc) {
				BriveVik.Common.Logging.TraceHelper.TraceError(_exc, true);
			}
			finally {
				GraphicsStateHelper.RestoreTransform(e.Graphics, _gs);
			}
		}
	}
}
