/*
 * Adjusts a brush in place for drawing and undoes the adjustment when the scope ends. The first
 * Prepare call starts from Brush, and each later call passes on the CommonBrush.IBrushState
 * returned by the previous one, so adjustments for transform, rectangle, device resolution or path
 * build on each other and one Restore undoes them together. After every call Brush is replaced
 * with the state's current brush. Restore, which Dispose calls, also clears Brush, so later
 * Prepare calls do nothing.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Graphics
{
    /// <summary>
    ///  use it with using(), to prepare any brush inplace
    /// </summary>
    public class PrepareBrushInplaceScope : IDisposable
    {
        public PrepareBrushInplaceScope(Brush brush)
        {
            Brush = brush;            
        }

        public Brush Brush { get; internal set; }

        /// <summary>
        /// Stays null until the first Prepare call; afterwards each call chains from it instead of
        /// from Brush.
        /// </summary>
        private CommonBrush.IBrushState m_brushState = null;

        public void PrepareForDrawing(RectangleF frt)
        {
            if (Brush == null) return;
            if (m_brushState == null) m_brushState = CommonBrush.PrepareForDrawingRectInplace(Brush, frt);
            else m_brushState = CommonBrush.PrepareForDrawingRectInplace(m_brushState, frt);
            Brush = m_brushState.Brush;
        }

        public void PrepareForDrawing(Matrix mx)
        {
            if (Brush == null) return;
            if (m_brushState == null) m_brushState = CommonBrush.PrepareForDrawingInplace(Brush, mx);
            else m_brushState = CommonBrush.PrepareForDrawingInplace(m_brushState, mx);
            Brush = m_brushState.Brush;
        }

        public void PrepareForDrawingDevice(SizeF resolution)
        {
            if (Brush == null) return;
            if (m_brushState == null) m_brushState = CommonBrush.PrepareForDrawingOnDeviceInplace(Brush, resolution);
            else m_brushState = CommonBrush.PrepareForDrawingOnDeviceInplace(m_brushState, resolution);
            Brush = m_brushState.Brush;
        }

        public void PrepareForDrawing(IGraphics g)
        {
            // The graphics transform is applied before the device resolution, which is built from
            // the horizontal and vertical DPI.
            PrepareForDrawing(g.Transform);
            PrepareForDrawingDevice(new SizeF(g.DpiX, g.DpiY));            
        }

        public void PrepareForDrawing(IGraphics g, RectangleF frt)
        {
            // The graphics-based adjustments are applied before the rectangle.
            PrepareForDrawing(g);
            PrepareForDrawing(frt);
        }

        public void PrepareForDrawing(Matrix mx, RectangleF frt)
        {            
            PrepareForDrawing(mx);
            PrepareForDrawing(frt);                        
        }


        public void PrepareForDrawing(IGraphicsPath gp)
        {
            if (Brush == null) return;

            if (m_brushState == null) m_brushState = CommonBrush.PrepareForDrawingPathInplace(Brush, gp);
            else m_brushState = CommonBrush.PrepareForDrawingPathInplace(m_brushState, gp);
            Brush = m_brushState.Brush;
        }
        public void Restore()
        {
            if (Brush == null) return;
            // Restoring only happens if some Prepare call created a state; a scope that was never
            // prepared has nothing to undo.
            if (m_brushState != null) CommonBrush.RestoreBrushState(m_brushState);
            m_brushState = null;
            // Clearing Brush makes a second Restore or Dispose, and any later Prepare call, return
            // immediately.
            Brush = null;
        }

        public void Dispose()
        {
            Restore();
        }
    }
}
