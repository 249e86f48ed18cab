/*
 * Text element that fits its parallelogram to the measured text size, keeping the aligned edge in
 * place, and then turns it by 90 degrees.
 */
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration
{
    public class VerticalTextElement : TextElement
    {
        public override ParallelogramF GetCorrectedLocation(ParallelogramF parCurr)
        {
            // The input comes back unchanged when there is no host or measurement target, or when
            // the scale mode is not FitRectToText.
            if (Control == null || Control.MeasurementTarget == null) // für AreaChangedButNotYetPainted und selbstredend auch im Designer-Designer-Control
                return parCurr;

            if (m_textScaleMode != TextScaleMode.FitRectToText)
                return parCurr;

	        float origFontSizeInCm = m_font.Size;
            SizeF sizeInCm = CalcWidth(m_font);
            ParallelogramF par = (ParallelogramF)parCurr.Clone();
            // Each axis is resized to the measured size and shifted so the aligned edge stays put.
            // A width growing from 4 to 6 gives dX 2, so Far moves left by 2 and Center by 1,
            // while Near keeps the left edge.
            var dX = sizeInCm.Width - par.Width;
            par.Width = sizeInCm.Width;
            if (m_hAlign == StringAlignment.Far)
            {
                par = par.Translate(-dX, 0);
            }
            else if (m_hAlign == StringAlignment.Center)
            {
                par = par.Translate(-dX / 2, 0);
            }
            var dY = sizeInCm.Height - par.Height;
            par.Height = sizeInCm.Height;
            if (m_vAlign == StringAlignment.Far)
            {
                par = par.Translate(0, -dY);
            }
            else if (m_vAlign == StringAlignment.Center)
            {
                par = par.Translate(0, -dY / 2);
            }

            // The 90-degree turn about the pivot happens only when SpanClockwise.Y and
            // SpanAntiClockwise.X are both non-negative.
            if (par.SpanClockwise.Y >= 0 && par.SpanAntiClockwise.X >= 0) // turn 90°
                par = par.Rotate(90, par.Pivot);            
            return par;
        }
    }
}
