/*
 * Draws a caption button as a centred label on a transparent background, and fills its whole
 * client area while the mouse is over it. The close button gets solid red and the other types a
 * faint grey. Mouse enter and leave flip the hover flag and force a repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Forms
{
    /// <summary>
    /// Caption button of a MetroForm (minimize, maximize, close, help); a flat label that lights
    /// up while the mouse is over it.
    /// </summary>
    internal class MetroFormButton : Label
    {
        /// <summary>
        /// Set on mouse enter and cleared on leave; it is read only when the background is painted.
        /// </summary>
        private bool m_bHovered;

        public MetroFormButton()
        {
            TextAlign = ContentAlignment.MiddleCenter;
            BackColor = Color.Transparent;
            Cursor = Cursors.Default;
        }

        public MetroForm.WindowButtons ButtonType { get; set; }

        protected override void OnMouseEnter(EventArgs e)
        {
            m_bHovered = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            m_bHovered = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            if (m_bHovered)
            {
                // An alpha of 40 out of 255 keeps the grey mostly see-through, so the frame colour
                // behind it still shows.
                Color c = ButtonType == MetroForm.WindowButtons.Close ? Color.FromArgb(232, 17, 35) : Color.FromArgb(40, 128, 128, 128);
                using (var b = new SolidBrush(c))
                {
                    e.Graphics.FillRectangle(b, ClientRectangle);
                }
            }
        }
    }
}
