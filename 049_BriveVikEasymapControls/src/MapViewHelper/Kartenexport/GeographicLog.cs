/*
 * Command log for geographic warnings and errors. Each entry can carry a callback that scrolls the
 * map to the faulty spot. The ZoomTo overloads turn an element placement or a rectangle into a
 * parallelogram and move it into zoom-target coordinates. They then scroll to its pivot and store
 * that pivot in a static field. A one-shot CustomPaint handler draws crosshair lines through the
 * stored point and unsubscribes itself. Because the mark is static, all instances share the last
 * marked point.
 */
using System;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls.MapViewHelper.Kartenexport {
	using WindowlessComponents = global::BriveVik.WindowlessComponents;
	public class GeographicLog : Common.Logging.CommandLog.Log, Maps.Providers.SpecialSupports.IGeographicLog, Maps.Providers.SpecialSupports.IGeographicLog2 {
		public WindowlessComponents.Special.Predefined.GeographicLayer CurrentLayer {
			get; set;
		}

		private static Drawing.Pen s_penMark = new Drawing.Pen(Drawing.Color.Black, 0);
		private static Drawing.PointF s_ptMark;

		private static Drawing.Drawing2D.ParallelogramF TryGetLocation(Maps.Providers.ILayerElement lel) {
			// An empty placement, or a constructor that throws, gives null, and the zoom then does
			// nothing.
			if (lel == null || lel.ParentPlacement.IsEmpty) return null;
			try {
				return new Drawing.Drawing2D.ParallelogramF(lel.ParentPlacement);
			} catch {
				return null;
			}
		}
		private static void ZoomTo(WindowlessComponents.Special.Predefined.GeographicLayer gl, Maps.Providers.ILayerElement lel) {
			var par = TryGetLocation(lel);
			ZoomTo(gl, par);
		}
		private static void ZoomTo(WindowlessComponents.Special.Predefined.GeographicLayer gl, Drawing.RectangleF bounds) {
			Drawing.Drawing2D.ParallelogramF par = new Drawing.Drawing2D.ParallelogramF(bounds);
			ZoomTo(gl, par);
		}
		private static void ZoomTo(WindowlessComponents.Special.Predefined.GeographicLayer gl, Drawing.Drawing2D.ParallelogramF par) {
			if (gl == null || !(gl.Control is WindowlessComponents.IInteractiveWindowlessHost)) return;
			WindowlessComponents.IInteractiveWindowlessHost whc = gl.Control as WindowlessComponents.IInteractiveWindowlessHost;
			if (par == null) return;

			par = par.Scale(2);
			// The parallelogram goes through the layer's composite transform and then the inverse
			// of the zoom target's, so ScrollRect gets its pivot in zoom-target coordinates.
			par = par.Transform(gl.CompositeTransform);
			par = par.Transform(whc.ZoomTarget.InverseCompositeTransform);
			whc.ZoomTarget.ScrollRect(par.Pivot);
			s_ptMark = par.Pivot;
			whc.CustomPaint += whc_CustomPaint;
			whc.Invalidate();
		}
		private static void whc_CustomPaint(object sender, WindowlessComponents.PaintEventArgsF e) {
			WindowlessComponents.WindowlessHostControl whc = sender as WindowlessComponents.WindowlessHostControl;
			if (whc == null) return;

			// The stored point is mapped back to host pixels, and the two lines span the whole
			// control width and height.
			Drawing.PointF perLbl = s_ptMark.TransformPoint(whc.ZoomTarget.CompositeTransform);
			e.Graphics.DrawLine(s_penMark, 0, perLbl.Y, whc.Width, perLbl.Y);
			e.Graphics.DrawLine(s_penMark, perLbl.X, 0, perLbl.X, whc.Height);
			// Unsubscribing after drawing makes the crosshair appear for a single paint only.
			whc.CustomPaint -= whc_CustomPaint;
		}
		public void ReportError(string description, bool isError, Maps.Providers.ILayerElement lel) {
			Common.Logging.CommandLog.LogItem li = new Common.Logging.CommandLog.LogItem();
			li.IconProvider = CurrentLayer;
			li.Action = CurrentLayer == null ? null : CurrentLayer.Caption;
			li.Description = description;
			li.LogItemType = isError ? Common.Logging.CommandLog.LogItemTypes.Error : Common.Logging.CommandLog.LogItemTypes.Warning;
			// The layer is captured when reported, so a later layer change does not affect the
			// zoom.
			var gl = CurrentLayer;
			// Entries without an element get no zoom callback.
			if (lel != null) li.FurtherProcessing = (e, a) => ZoomTo(gl, lel);

			Add(li);
		}
		public void ReportError(Common.Logging.CommandLog.LogItemTypes lit, string action, string description, Drawing.PointF ptError) {
			Common.Logging.CommandLog.LogItem li = new Common.Logging.CommandLog.LogItem();
			li.IconProvider = null;
			li.Action = action;
			li.Description = description;
			li.LogItemType = lit;
			// An empty point means no location, so the entry has no callback.
			if (!ptError.IsEmpty) {
				var gl = CurrentLayer;
				// Box side is 1 without a layer, otherwise the larger placement dimension divided
				// by 100. For example, a 5000 by 3000 placement gives a 50 by 50 box centered on
				// the error point.
				float bs = gl == null ? 1 : Math.Max(gl.LogicalLayer.ParentPlacement.Width, gl.LogicalLayer.ParentPlacement.Height) / 100;
				var bounds = ptError.GetCenteredRect(new Drawing.SizeF(bs, bs));
				li.FurtherProcessing = (e, a) => ZoomTo(gl, bounds);
			}
			Add(li);
		}
	}
}
