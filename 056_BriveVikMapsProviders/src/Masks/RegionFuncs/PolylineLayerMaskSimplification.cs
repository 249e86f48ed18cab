using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Maps.Providers.Masks.RegionFuncs
{
    /// <summary>
    /// The region a line layer actually draws: every line of the source, widened by its inflate
    /// on each side. A mask then only needs to be clipped where lines are drawn, which keeps the
    /// clip simple on printers and vector outputs.
    /// Only lines in the visible part of the graphics (and inside the mask's bounds, for a finite
    /// mask) are asked for.
    /// </summary>
    public class PolylineLayerMaskSimplification
    {
        private readonly IGraphics m_graphics;
        private readonly IMask m_mask;
        private readonly IDrawnLinesSource m_source;

        public PolylineLayerMaskSimplification(IGraphics g, IMask mask, IDrawnLinesSource drawnLinesSource)
        {
            m_graphics = g;
            m_mask = mask;
            m_source = drawnLinesSource;
        }

        /// <summary>
        /// True when the drawn region is worth computing: for printer output (see
        /// GraphicsAdditionalInfo), where a complex mask clip is expensive.
        /// </summary>
        public static bool ShouldUse(IGraphics g)
        {
            System.Drawing.Printing.PrinterSettings ps;
            return g != null && GraphicsAdditionalInfo.Instance.GetDeviceInfo(g, out ps);
        }

        /// <summary>
        /// The union of the widened lines, in the coordinates of the graphics.
        /// </summary>
        public IRegion GetDrawnRegion()
        {
            IDrawingFactory factory = m_graphics.DrawingFactory;
            IRegion region = factory.CreateRegion();
            region.MakeEmpty();

            RectangleF filter = m_graphics.VisibleClipBounds;
            if (m_mask != null && !m_mask.IsInfinite && m_mask.Mask != null)
                filter = RectangleF.Intersect(filter, m_mask.Mask.BoundingBox);
            if (filter.IsEmpty)
                return region;

            foreach (DrawnLine line in m_source.GetDrawnLines(filter))
            {
                if (line?.Coordinates == null || line.Coordinates.Length < 2)
                    continue;
                using (IGraphicsPath path = factory.CreateGraphicsPath())
                using (Pen pen = new Pen(Color.Black, 2 * line.Inflate))
                {
                    path.AddLines(line.Coordinates);
                    if (line.Inflate > 0)
                        path.Widen(new WidenArgs(pen));
                    region.Combine(path, CombineMode.Union);
                }
            }
            return region;
        }
    }
}
