using BriveVik.Drawing;
using BriveVik.Common.Graphics.Text;

namespace BriveVik.Common.Graphics.Labelling
{
    /// <summary>
    /// Converts between a label anchor (AnchorStyles) and the text alignments of a StringFormat.
    /// The anchor names the side of the location the label is put on: Top puts the text above the
    /// location (its line alignment is Far), Bottom below it (Near), Left to the left of it (Far),
    /// Right to the right of it (Near). No side, or both sides, means centred.
    /// </summary>
    public static class LabellingHelper
    {
        public static StringAlignment GetVerticalAlignment(this AnchorStyles anchor)
        {
            bool top = (anchor & AnchorStyles.Top) != 0;
            bool bottom = (anchor & AnchorStyles.Bottom) != 0;
            if (top && !bottom)
                return StringAlignment.Far;
            if (bottom && !top)
                return StringAlignment.Near;
            return StringAlignment.Center;
        }

        public static StringAlignment GetHorizontalAlignment(this AnchorStyles anchor)
        {
            bool left = (anchor & AnchorStyles.Left) != 0;
            bool right = (anchor & AnchorStyles.Right) != 0;
            if (left && !right)
                return StringAlignment.Far;
            if (right && !left)
                return StringAlignment.Near;
            return StringAlignment.Center;
        }

        public static AnchorStyles FromAlignments(StringAlignment vAlign, StringAlignment hAlign)
        {
            AnchorStyles result = AnchorStyles.None;
            if (vAlign == StringAlignment.Far)
                result |= AnchorStyles.Top;
            else if (vAlign == StringAlignment.Near)
                result |= AnchorStyles.Bottom;
            if (hAlign == StringAlignment.Far)
                result |= AnchorStyles.Left;
            else if (hAlign == StringAlignment.Near)
                result |= AnchorStyles.Right;
            return result;
        }

        /// <summary>
        /// Sets the alignments of sf (created when null) from the anchor and gives the location the
        /// label is drawn at: the centre of rect when centerLocation is set, otherwise the middle of
        /// the rectangle's side the anchor names.
        /// </summary>
        public static void InitFromAnchor(RectangleF rect, AnchorStyles anchor, ref StringFormat sf, out PointF location, bool centerLocation)
        {
            if (sf == null)
                sf = new StringFormat();
            StringAlignment vAlign = GetVerticalAlignment(anchor);
            StringAlignment hAlign = GetHorizontalAlignment(anchor);
            sf.LineAlignment = vAlign;
            sf.Alignment = hAlign;

            float x = rect.X + rect.Width / 2f;
            float y = rect.Y + rect.Height / 2f;
            if (!centerLocation) {
                if (vAlign == StringAlignment.Far)
                    y = rect.Top;
                else if (vAlign == StringAlignment.Near)
                    y = rect.Bottom;
                if (hAlign == StringAlignment.Far)
                    x = rect.Left;
                else if (hAlign == StringAlignment.Near)
                    x = rect.Right;
            }
            location = new PointF(x, y);
        }

        /// <summary>
        /// The rectangle the text covers when drawn at location with the alignments of sf.
        /// Measured on a desktop graphics.
        /// </summary>
        public static RectangleF GetTextRect(PointF location, string text, Font font, StringFormat sf, bool centerOnLocation)
        {
            using (IGraphics g = BriveVik.Drawing.Winforms.Desktop.GetGraphics()) {
                return GetTextRect(g, location, text, font, sf, centerOnLocation);
            }
        }

        /// <summary>
        /// The rectangle the text covers when drawn at location with the alignments of sf.
        /// With centerOnLocation the rectangle is placed by the alignment offset around location,
        /// otherwise location is its top left corner.
        /// </summary>
        public static RectangleF GetTextRect(IGraphics g, PointF location, string text, Font font, StringFormat sf, bool centerOnLocation)
        {
            if (string.IsNullOrEmpty(text))
                return RectangleF.Empty;
            StringFormat format = sf ?? new StringFormat();
            SizeF size = g.MeasureString(text, font, PointF.Empty, format);
            RectangleF rt = new RectangleF(location, size);
            if (centerOnLocation) {
                rt.Offset(-size.Width / 2f, -size.Height / 2f);
                rt = AlignmentOffset.OffsetCenteredRect(rt, format);
            }
            return rt;
        }
    }
}
