/*
 * Paints every mask polygon from the owning PageInseldarstellungOverview over the map, with a
 * translucent fill and an opaque outline in the mask's colour. The page owns the mask-to-index map
 * and the colours, and this layer only reads them while painting.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Geometry;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;

namespace BriveVik.Easymap.Controls.Dialogs.InseldarstellungOverview
{
    /// <summary>
    /// Die Ebene, die die Masken wieder vor die Karte holt.
    /// </summary>
    public class MaskLayer : WindowlessComponent, IUseMirroredCoordinates
    {
        PageInseldarstellungOverview m_pageIdo;

        public MaskLayer(PageInseldarstellungOverview pageIdo)
        {
            m_pageIdo = pageIdo;
        }

        protected override void internalDrawContent(PaintArgs e)
        {
            base.internalDrawContent(e);

            // The width 3 goes through the inverse composite transform, so the outline keeps the
            // same on-screen width at any zoom.
            float penWidth = InverseCompositeTransform.TransformSize(3);

            foreach (PolyPolygonF ppf in m_pageIdo.m_MaskToMaskIndex.Keys)
            {
                int index = m_pageIdo.m_MaskToMaskIndex[ppf];

                var color = m_pageIdo.GetColor(index).FromGDI();
                // Alpha 64 of 255 is about 25% opacity, so the map stays visible under the fill.
                var semiTransparent = Color.FromArgb(64, color);

                Brush semiBrush = new SolidBrush(semiTransparent);
                e.Graphics.FillPath(semiBrush, ppf.GetPath(e.Graphics.DrawingFactory));

                Pen pen = new Pen(color, penWidth);
                pen.SetLineCap(LineCap.Round, LineCap.Round, DashCap.Round);
                pen.LineJoin = LineJoin.Round;

                e.Graphics.DrawPath(pen, ppf.GetPath(e.Graphics.DrawingFactory));

            }
        }
    }
}
