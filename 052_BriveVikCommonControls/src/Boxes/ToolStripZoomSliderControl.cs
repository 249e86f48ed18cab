/*
 * Makes a ZoomSlider look like part of the ToolStrip that hosts it. The static constructor
 * registers theming that takes the status bar colors from the global color scheme, and each
 * instance applies that theme to itself only. When the strip uses a ToolStripProfessionalRenderer,
 * the background and the buttons are filled with vertical gradients from that renderer's color
 * table. Button text is drawn by the strip's renderer. The ToolStrip and its renderer are reached
 * through Owner, which ToolStripZoomSlider sets right after construction.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using BriveVik.Theming.Winforms;
using BriveVik.Theming;
using BriveVik.Common.Graphics;

namespace BriveVik.Common.Controls.Boxes
{
    internal class ToolStripZoomSliderControl : ZoomSlider
    {
        static ToolStripZoomSliderControl()
        {
            // The custom theming callback sets the background and foreground colors from the
            // status bar defaults of the current global color scheme.
            AmbientColorTheming.SetCustomTheming(typeof(ToolStripZoomSliderControl), (c, ApplyColorSchemeArgs) => {
                var ctrl = (ToolStripZoomSliderControl)c;
                ctrl.SetBackgroundColor(GlobalColorScheme.Current.StatusBar.Default.Background);
                ctrl.SetForegroundColor(GlobalColorScheme.Current.StatusBar.Default.Foreground);
            }, false, false);
        }


        public ToolStripZoomSliderControl()
        {
            var args = ApplyColorSchemeArgs.ThemedControlDefault(this);
            // The theme is applied only to this control and not to its child buttons.
            args.Recursive = false;
            AmbientColorTheming.ApplyColorScheme(this, args);
        }

        public ToolStripZoomSlider Owner{get;set;}
        /// <summary>
        /// This is null when no ToolStrip is found, and every paint override checks for that.
        /// </summary>
        private ToolStripRenderer Renderer => this.ToolStrip?.Renderer;
        private ToolStrip ToolStrip => this.Owner.GetToolStrip();

        private Color DefaultButtonBackColor => this.ToolStrip?.BackColor ?? SystemColors.Control;

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (this.Renderer is ToolStripProfessionalRenderer pr)
            {
                // Under a color table that is not themed, the foreground takes the separator color
                // so it matches the strip.
                if(!(pr.ColorTable is ThemedToolstripColorTable))
                    this.SetForegroundColor(pr.ColorTable.SeparatorDark);

                var grad = this.GetBackgroundGradient(false);
                // The background color is set to the gradient's start color, so anything that
                // reads BackColor gets a color close to the painted fill.
                this.SetBackgroundColor(grad.Item1);
                using (var brsh = GetBackgroundBrush(this.ClientRectangle, false))
                {
                    e.Graphics.FillRectangle(brsh, this.ClientRectangle);
                }
            }
        }


        /// <summary>
        /// Picks the gradient colors with a priority order: the toolstrip gradient first, replaced
        /// by the status strip gradient on a StatusStrip, and both replaced by the button-selected
        /// gradient when hovered. For example, a hovered button on a StatusStrip gets
        /// ButtonSelectedGradientBegin and ButtonSelectedGradientEnd.
        /// </summary>
        private Tuple<Color,Color> GetBackgroundGradient(bool hovered)
        {
            if (!(this.Renderer is ToolStripProfessionalRenderer pr))
                return new Tuple<Color, Color>(this.BackColor, this.BackColor);

            Color begin = pr.ColorTable.ToolStripGradientBegin;
            Color end = pr.ColorTable.ToolStripGradientEnd;

            var ts = this.ToolStrip;
            if (ts is StatusStrip)
            {
                begin = pr.ColorTable.StatusStripGradientBegin;
                end = pr.ColorTable.StatusStripGradientEnd;
            }

            if (hovered)
            {
                begin = pr.ColorTable.ButtonSelectedGradientBegin;
                end = pr.ColorTable.ButtonSelectedGradientEnd;
            }

            return new Tuple<Color, Color>(begin, end);
        }

        /// <summary>
        /// A new brush is created on every call, and callers dispose of it with using.
        /// </summary>
        private System.Drawing.Brush GetBackgroundBrush(Rectangle rect, bool hovered)
        {
            var clrs = this.GetBackgroundGradient(hovered);
            return new System.Drawing.Drawing2D.LinearGradientBrush(rect, clrs.Item1, clrs.Item2, System.Drawing.Drawing2D.LinearGradientMode.Vertical);

        }

        protected override void OnPaintButtonBackground(Label btn, bool hovered, PaintEventArgs pevent)
        {
            if (this.Renderer == null) {
                base.OnPaintButtonBackground(btn, hovered, pevent);
                return;
            }

            // Only a professional renderer exposes the gradient and border colors, so any other
            // renderer falls back to the slider's own painting.
            if (!(this.Renderer is ToolStripProfessionalRenderer pr))
            {
                base.OnPaintButtonBackground(btn, hovered, pevent);
                return;
            }

            using (var brsh = this.GetBackgroundBrush(btn.ClientRectangle, hovered))
            {
                pevent.Graphics.FillRectangle(brsh, btn.ClientRectangle);
            }

            // Only a hovered button gets a border, drawn in ButtonSelectedBorder, which marks it
            // the way a selected toolstrip button is marked.
            if (hovered) {
                // Border
                Color clr = pr.ColorTable.ButtonSelectedBorder;
                using (Pen pen = new Pen(clr))
                {
                    pevent.Graphics.DrawRectangle(pen, btn.ClientRectangle);
                }
            }
        }

        protected override void OnPaintButtonForeground(Label btn, bool hovered, PaintEventArgs pevent)
        {
            if (this.Renderer == null) {
                base.OnPaintButtonForeground(btn, hovered, pevent);
                return;
            }

            // The hosting item is passed as the item to be rendered, so the renderer draws the
            // text of the button label centered in its client area.
            var e = new ToolStripItemTextRenderEventArgs(pevent.Graphics, this.Owner, btn.Text, btn.ClientRectangle, Color.Black, btn.Font, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            this.Renderer.DrawItemText(e);
        }

    }

}
