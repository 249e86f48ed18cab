/*
 * Adapts a brush for drawing by chaining CommonBrush in-place preparation steps, then undoing them
 * when the scope ends. The first step starts from the brush; each later step passes on the state
 * returned by the previous one, and Brush always holds that state's brush. Restore, which Dispose
 * also calls so the scope fits a using block, hands the state to CommonBrush.RestoreBrushState and
 * clears Brush. After that, every Prepare call does nothing.
 */
using System;

namespace BriveVik.Common.Graphics
{
	public class PrepareBrushInplaceScope : IDisposable
	{
		CommonBrush.IBrushState m_brushState;

		public PrepareBrushInplaceScope(Drawing.Brush brush)
		{
			Brush = brush;
		}

		/// <summary>
		/// Read-Only
		/// </summary>
		public Drawing.Brush Brush { get; internal set; }

		public void PrepareForDrawing(Drawing.RectangleF frt)
		{
			if (Brush == null) return;
			// Passing the earlier state keeps one chain of adjustments, so Restore has a single
			// state to hand back.
			if (m_brushState == null)
				m_brushState = CommonBrush.PrepareForDrawingRectInplace(Brush, frt);
			else
				m_brushState = CommonBrush.PrepareForDrawingRectInplace(m_brushState, frt);
			Brush = m_brushState.Brush;
		}

		public void PrepareForDrawing(Drawing.Drawing2D.Matrix mx)
		{
			if (Brush == null) return;
			if (m_brushState == null)
				m_brushState = CommonBrush.PrepareForDrawingInplace(Brush, mx);
			else
				m_brushState = CommonBrush.PrepareForDrawingInplace(m_brushState, mx);
			Brush = m_brushState.Brush;
		}

		public void PrepareForDrawingDevice(Drawing.SizeF resolution)
		{
			if (Brush == null) return;
			if (m_brushState == null)
				m_brushState = CommonBrush.PrepareForDrawingOnDeviceInplace(Brush, resolution);
			else
				m_brushState = CommonBrush.PrepareForDrawingOnDeviceInplace(m_brushState, resolution);
			Brush = m_brushState.Brush;
		}

		public void PrepareForDrawing(Drawing.IGraphics g)
		{
			// The graphics transform is applied before the device resolution; the overloads taking
			// a rectangle apply it last.
			PrepareForDrawing(g.Transform);
			PrepareForDrawingDevice(new Drawing.SizeF(g.DpiX, g.DpiY));
		}

		public void PrepareForDrawing(Drawing.IGraphics g, Drawing.RectangleF frt)
		{
			PrepareForDrawing(g);
			PrepareForDrawing(frt);
		}

		public void PrepareForDrawing(Drawing.Drawing2D.Matrix mx, Drawing.RectangleF frt)
		{
			PrepareForDrawing(mx);
			PrepareForDrawing(frt);
		}

		public void PrepareForDrawing(Drawing.Drawing2D.IGraphicsPath gp)
		{
			if (Brush == null) return;
			if (m_brushState == null)
				m_brushState = CommonBrush.PrepareForDrawingPathInplace(Brush, gp);
			else
				m_brushState = CommonBrush.PrepareForDrawingPathInplace(m_brushState, gp);
			Brush = m_brushState.Brush;
		}

		public void Restore()
		{
			if (Brush == null) return;
			// Brush is cleared even without a state, so the scope cannot be prepared again.
			if (m_brushState != null) CommonBrush.RestoreBrushState(m_brushState);
			m_brushState = null;
			Brush = null;
		}

		public void Dispose()
		{
			Restore();
		}
	}
}
