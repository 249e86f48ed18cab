/*
 * Paints tool strip buttons to look like an ordinary Button styled after a given DropDownButton.
 * For each button background it sizes a hidden Button to the item and copies the colours and flat
 * style. It marks that button hot when the cursor is over the item, draws it to a bitmap and
 * paints the bitmap over the item. Arrows use the shared Win10 arrow glyph, and the strip
 * background is filled with the strip's back colour.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using BriveVik.Theming.Winforms.Glyphs;

namespace BriveVik.Common.Controls.Buttons
{
	using Graphics = System.Drawing.Graphics;

    class ToolStripProfessionalRendererButtonStyle : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// May be null; buttons then paint with the default Button colours and style.
        /// </summary>
        private DropDownButton _DropDownButton;

        public ToolStripProfessionalRendererButtonStyle(DropDownButton dropDownButton)
        {
            RoundedEdges = false;
            _DropDownButton = dropDownButton;
        }

        private void RenderButton(Graphics g, Font f, Rectangle r, bool highlighted)
        {
            using (var wrapper = new _BtnForPaint())
            {
                wrapper.Size = r.Size;
                wrapper.Font = f;

                if (_DropDownButton != null)
                {
                    wrapper.ForeColor = _DropDownButton.ForeColor;
                    wrapper.BackColor = _DropDownButton.BackColor;
                    wrapper.FlatStyle = _DropDownButton.FlatStyle;
                    if (wrapper.FlatStyle != FlatStyle.Standard)
                    {
                        wrapper.FlatAppearance.BorderColor = _DropDownButton.FlatAppearance.BorderColor;
                        wrapper.FlatAppearance.BorderSize = _DropDownButton.FlatAppearance.BorderSize;
                    }
                }
                
                if (highlighted)
                    wrapper.SetHighlighted();
                Bitmap bitmap = new Bitmap(wrapper.Size.Width, wrapper.Size.Height);
                try
                {
                    // The hidden button is never shown, so DrawToBitmap is how its look is
                    // captured.
                    wrapper.DrawToBitmap(bitmap, wrapper.Bounds);

                    g.DrawImage(bitmap, new Rectangle(0, 0, r.Width, r.Height), new Rectangle(Point.Empty, bitmap.Size), GraphicsUnit.Pixel);
                }
                finally
                {
                    if (bitmap != null) { bitmap.Dispose(); }
                }

            }

        }
        protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
        {
            base.OnRenderDropDownButtonBackground(e);
            // The hot state comes from where the cursor is now, compared with the item's screen
            // bounds, not from the item's own selection state.
            var highlighted = e.ToolStrip.RectangleToScreen(e.Item.Bounds).Contains(Control.MousePosition);
            RenderButton(e.Graphics, e.Item.Font, e.Item.Bounds, highlighted);
        }

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            base.OnRenderButtonBackground(e);
            var highlighted = e.ToolStrip.RectangleToScreen(e.Item.Bounds).Contains(Control.MousePosition);
            RenderButton(e.Graphics, e.Item.Font, e.Item.Bounds, highlighted);
        }

        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            DropDownArrow.RenderWin10(e.Graphics, e.ArrowRectangle, e.Direction, 75, e.ArrowColor, false);
        }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            using (var brush = new SolidBrush(e.ToolStrip.BackColor))
                e.Graphics.FillRectangle(brush, e.ToolStrip.ClientRectangle);
        }

        private class _BtnForPaint : Button
        {
            public void SetHighlighted()
            {
                // A synthetic mouse-enter puts the base Button into its hover look before it is
                // captured.
                MouseEventArgs args = new MouseEventArgs(System.Windows.Forms.MouseButtons.None, 1, 3, 3, 0);
                OnMouseEnter(args);
            }
        }
    }
}
