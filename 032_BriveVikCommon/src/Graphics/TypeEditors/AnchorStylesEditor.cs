/*
 * Paints a small preview of an AnchorStyles value in a property grid cell: a filled dot at the
 * centre and a filled bar pushed away from it according to the anchor flags. PaintValue takes the
 * value and the context's fore colour. DrawPointWithLabel sizes both shapes from the cell height.
 * GetLabel turns the flags into horizontal and vertical alignments, and the offset computed from
 * them moves the bar.
 */
using System;
using System.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Graphics.Text;

namespace BriveVik.Common.Graphics.TypeEditors
{
    public class AnchorStylesEditor : LTTypeEditor
    {

        protected virtual bool ShowNoColor
        {
            get { return true; }
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            AnchorStyles anchor;
            object o = e.Value;
            // Values that are not AnchorStyles, including null, leave the cell unpainted.
            if (o is AnchorStyles)
                anchor = (AnchorStyles)o;
            else
                return;

            DrawPointWithLabel(e.Graphics, e.Bounds, anchor, e.Context.Font().FontFamily.Name, "Abc", e.Context.ForeColor());
        }

        private static void DrawPointWithLabel(IGraphics g, RectangleF drawingBounds, AnchorStyles anchor, string fontFamily, string text, Color c)
        {
            if (g == null) throw new ArgumentNullException("g");

            // Both shapes scale with the cell height. A 20-pixel cell gives a 3×3 dot, a 9×3 bar
            // and padding of 5×5 (3 + 2), which GetLabel adds to the bar size.
            float fScotch = drawingBounds.Height * 0.15f;
            float fMargin = drawingBounds.Height * 0.10f;

            // The caller's smoothing mode is saved and restored in the finally block, so the
            // graphics object is left as it was even if a fill throws.
            SmoothingMode smOld = g.SmoothingMode;

            g.SmoothingMode = SmoothingMode.AntiAlias;
            try
            {
                PointF ptCenter = drawingBounds.GetCenter();

                RectangleF rtEllipse = new RectangleF(0, 0, fScotch, fScotch)
                    .CenterOn(ptCenter);

                RectangleF rtLabel = GetLabel(
                    new RectangleF(0, 0, 3 * fScotch, fScotch)
                    .CenterOn(ptCenter),
                    anchor,
                    new SizeF(fScotch + fMargin, fScotch + fMargin)
                    );

                using (SolidBrush sb = new SolidBrush(c))
                {
                    g.FillEllipse(sb, rtEllipse);
                    g.FillRectangle(sb, rtLabel);
                }
            }
            finally
            {
                g.SmoothingMode = smOld;
            }
        }

        protected static RectangleF GetLabel(RectangleF rtTextCentered, AnchorStyles anchor, SizeF padding)
        {
            StringAlignment saH = StringAlignment.Center, saV = StringAlignment.Center;

            // Left is tested before Right and Top before Bottom, so an anchor holding both flags
            // of a pair acts as the first one. With neither flag of a pair, that axis stays
            // centred.
            if (anchor.HasFlag(AnchorStyles.Left))
            {
                saH = StringAlignment.Far;
            }
            else if (anchor.HasFlag(AnchorStyles.Right))
            {
                saH = StringAlignment.Near;
            }

            if (anchor.HasFlag(AnchorStyles.Top))
            {
                saV = StringAlignment.Far;
            }
            else if (anchor.HasFlag(AnchorStyles.Bottom))
            {
                saV = StringAlignment.Near;
            }

            // The offset is computed from the padded size, not the bar size. In the 20-pixel
            // example, 9×3 plus 5×5 gives 14×8.
            SizeF szP = rtTextCentered.Size;
            szP.Width += padding.Width;
            szP.Height += padding.Height;

            SizeF szOffs = AlignmentOffset.GetCenteredRectOffset(saH, saV, szP);

            rtTextCentered.Offset(szOffs.Width, szOffs.Height);

            return rtTextCentered;
        }
    }
}
