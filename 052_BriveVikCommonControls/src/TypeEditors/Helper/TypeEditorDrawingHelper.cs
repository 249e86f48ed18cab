/*
 * Helpers for value previews in type editors. Two of them draw a filled circle or a question-mark
 * image centred in a rectangle, at three fifths of its height, with anti-aliasing switched on only
 * while they draw. The other two shrink a rectangle by a fixed margin or fit a given aspect ratio
 * inside it.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.TypeEditors.Helper
{
    public static class TypeEditorDrawingHelper
    {
        /// <summary>
        /// Loaded once when the class initializes and shared by every FillCenteredQuestionMark
        /// call.
        /// </summary>
        static IImage s_imgQuestion = new WFBitmap(BriveVik.Common.Controls.TypeEditors.Properties.Resources.Fragezeichen_10px);

        public static void FillCenteredCircle(IGraphics g, BriveVik.Drawing.Brush b, BriveVik.Drawing.Rectangle frt)
        {
            // The size follows the height only; for a 20x10 rectangle at the origin, d=6, x=10-3=7
            // and y=5-3=2.
            float d = frt.Height * 3f / 5f;
            float x = frt.Left + frt.Width / 2f - d / 2f;
            float y = frt.Top + frt.Height / 2f - d / 2f;
            // The caller's smoothing mode is saved and restored after drawing.
            var oldSmoothingMode = g.SmoothingMode;
            g.SmoothingMode =
                (BriveVik.Drawing.Drawing2D.SmoothingMode)System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.FillEllipse(b, x, y, d, d);
            g.SmoothingMode = oldSmoothingMode;
        }
        public static void FillCenteredQuestionMark(IGraphics g, BriveVik.Drawing.Brush b, BriveVik.Drawing.Rectangle frt)
        {
            float d = frt.Height * 3f / 5f;
            float x = frt.Left + frt.Width / 2f - d / 2f;
            float y = frt.Top + frt.Height / 2f - d / 2f;

            var oldSmoothingMode = g.SmoothingMode;
            g.SmoothingMode =
                (BriveVik.Drawing.Drawing2D.SmoothingMode)System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.DrawImage(s_imgQuestion, new BriveVik.Drawing.RectangleF(x, y, d, d));

            g.SmoothingMode = oldSmoothingMode;
        }

        /// <summary>
        /// Margin left free on each side of a value preview, in pixels.
        /// </summary>
        public const float DefaultMargin = 2f;

        public static BriveVik.Drawing.RectangleF ApplyDefaultMargins(BriveVik.Drawing.RectangleF bounds)
        {
            // A negative inflate shrinks each side by DefaultMargin, so 20x10 at (0,0) becomes
            // 16x6 at (2,2).
            bounds.Inflate(-DefaultMargin, -DefaultMargin);
            return bounds;
        }

        /// <summary>
        /// The largest rectangle with the given width/height quotient, centred in bounds.
        /// </summary>
        public static BriveVik.Drawing.RectangleF GetBoundsForAspectRatio(BriveVik.Drawing.RectangleF bounds, float widthHeightQuotient)
        {
            // The width is tried first and the height is used if the width does not fit. For
            // 100x40 with quotient 2, h=50 exceeds 40, so h=40, w=80 and the x offset is 10.
            float w = bounds.Width;
            float h = w / widthHeightQuotient;
            if (h > bounds.Height)
            {
                h = bounds.Height;
                w = h * widthHeightQuotient;
            }
            return new BriveVik.Drawing.RectangleF(bounds.X + (bounds.Width - w) / 2f, bounds.Y + (bounds.Height - h) / 2f, w, h);
        }
    }
}
