/*
 * Lets a Label serve as a ZoomSlider button whose drawing is done by the slider that contains it.
 * While the parent is a ZoomSlider, both paint passes go to the slider's PaintButtonBackground and
 * PaintButtonForeground, along with the current hover state. Under any other parent the control
 * paints as an ordinary Label. Hover is tracked from mouse enter and leave, and each change forces
 * a repaint so the slider can redraw the button.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Boxes
{
    /// <summary>
    /// Flat button of the <see cref="ZoomSlider"/>. Painting is delegated to the parent slider.
    /// </summary>
    internal class FlatZoomButton : Label
    {
        /// <summary>
        /// Becomes true on mouse enter and false on mouse leave; the slider paint calls receive it
        /// through Hovered.
        /// </summary>
        private bool m_bHovered;

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public FlatZoomButton()
        {
        }

        /// <summary>
        /// True while the mouse is over the button.
        /// </summary>
        public bool Hovered
        {
            get { return m_bHovered; }
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            if (this.Parent is ZoomSlider slider)
            {
                // The graphics state is saved and then restored in finally, so clip or transform
                // changes made by the slider never reach later painting, even when the slider
                // throws.
                GraphicsState state = pevent.Graphics.Save();
                try
                {
                    slider.PaintButtonBackground(this, this.Hovered, pevent);
                }
                finally
                {
                    pevent.Graphics.Restore(state);
                }
                // Returning here skips Label's own background, so it cannot cover what the slider
                // painted.
                return;
            }

            base.OnPaintBackground(pevent);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (this.Parent is ZoomSlider slider)
            {
                GraphicsState state = e.Graphics.Save();
                try
                {
                    slider.PaintButtonForeground(this, this.Hovered, e);
                }
                finally
                {
                    e.Graphics.Restore(state);
                }
                return;
            }

            base.OnPaint(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            bool wasHovered = m_bHovered;
            // The base handler runs before the flag is set, so MouseEnter subscribers still read
            // Hovered as false.
            base.OnMouseEnter(e);
            m_bHovered = true;
            // The button repaints only when the hover state really changed.
            if (m_bHovered != wasHovered)
                this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            bool wasHovered = m_bHovered;
            // The flag is cleared before the base handler runs, so MouseLeave subscribers already
            // read Hovered as false.
            m_bHovered = false;
            base.OnMouseLeave(e);
            if (m_bHovered != wasHovered)
                this.Invalidate();
        }
    }
}
