/*
 * Draws a flat border, and for WM_PRINTCLIENT a filled text area, over the standard ComboBox
 * painting when FlatStyle is Flat. The colours and border size come from FlatAppearance. WndProc
 * lets the base control paint first and then overdraws. Both passes measure against
 * GetVisualizedRectangle, so subclasses can change the drawn area or suppress the border through
 * the virtual hooks.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BriveVik.Common.Controls.Boxes
{
    /// <summary>
    /// <see cref="System.Windows.Forms.ComboBox"/> which supports <see cref="BriveVik.Theming.Winforms.FlatStyleSupport.IFlatAppearance"/> 
    /// like the <see cref="BriveVik.Common.Controls.Buttons.ImageTextButton"/> and can thus be rendered flat
    /// </summary>
    public partial class ComboBoxFlattable : ComboBox, BriveVik.Theming.Winforms.FlatStyleSupport.IFlatAppearanceSupport
	{

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // Base painting runs first so that the border drawn afterwards stays on top.
            base.WndProc(ref m);

            if((m.Msg == 0x000F) /*wm_paint*/)
            {
                if(PaintFlatBorder())
                {
                    using(Graphics g = Graphics.FromHwnd(this.Handle))
                    {
                        DrawBorder(g, VisualizedRectangle, FlatStyle, FlatAppearance);
                    }
                }

            }
            else if((m.Msg == 0x0318) /*wm_printclient*/ )
            {
                // For WM_PRINTCLIENT the target device context arrives in WParam, so drawing goes
                // there rather than to the window.
                using(Graphics g = Graphics.FromHdcInternal(m.WParam))
                {
                    FillInnerTextbox(g);

                    if(PaintFlatBorder())
                        DrawBorder(g, VisualizedRectangle, FlatStyle, FlatAppearance);
                }
            }
        }
        protected virtual System.Drawing.Rectangle GetVisualizedRectangle()
        {
            Rectangle r = this.DisplayRectangle;
            var drawMode = DrawMode;
            // In Normal draw mode the height is PreferredHeight. In owner-draw modes it is Height
            // - 1, which keeps the bottom border line inside the control.
            if(drawMode == DrawMode.Normal)
                r.Height = PreferredHeight;
            else
                r.Height = this.Height - 1;

            return r;
        }

        Rectangle VisualizedRectangle => GetVisualizedRectangle();

        protected virtual bool PaintFlatBorder() => true;

        public static void DrawBorder(Graphics g, Rectangle borderRect, FlatStyle fs, BriveVik.Theming.Winforms.FlatStyleSupport.IFlatAppearance flatAppearance)
        {
            // Does nothing unless the style is Flat and both the graphics and the appearance are
            // present. A BorderSize above 1 switches from a solid to an outset border.
            if(fs != FlatStyle.Flat || flatAppearance == null || g == null)
                return;
            var bs = ButtonBorderStyle.Solid;
            if(flatAppearance.BorderSize > 1)
                bs = ButtonBorderStyle.Outset;
            ControlPaint.DrawBorder(g, borderRect, flatAppearance.BorderColor, bs);
        }
        protected virtual bool ShowFocused() => this.Focused;

        public void FillInnerTextbox(Graphics g)
        {
            if(FlatStyle != FlatStyle.Flat || g == null)
                return;
            var rect = VisualizedRectangle;
            // Removes the arrow button width and then 2 pixels on every side. For example, a width
            // of 120 with a 17-pixel arrow gives 103, and 99 after the inset.
            var buttonWidth = SystemInformation.HorizontalScrollBarArrowWidth;
            rect.Width -= buttonWidth;
            rect.Inflate(-2, -2);

            var bc = BackColor;
            if(ShowFocused())
                bc = SystemColors.Highlight;
            // Disabled colouring is applied after focus colouring, so it takes precedence.
            if(!this.Enabled)
                bc = SystemColors.ControlDark;
            using(var brush = new SolidBrush(bc))
            {
                g.FillRectangle(brush, rect);
            }
        }

        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        [System.ComponentModel.Category("Appearance")]
        public FlatComboBoxAppearance FlatAppearance
        {
            get
            {
                if(m_flatAppearance == null) 
                    m_flatAppearance = new FlatComboBoxAppearance(this);
                
                return m_flatAppearance;
            }
        }

        /// <summary>
        /// Both interface members forward to the public FlatAppearance and FlatStyle.
        /// </summary>
        BriveVik.Theming.Winforms.FlatStyleSupport.IFlatAppearance BriveVik.Theming.Winforms.FlatStyleSupport.IFlatAppearanceSupport.FlatAppearance => this.FlatAppearance;

        System.Windows.Forms.FlatStyle BriveVik.Theming.Winforms.FlatStyleSupport.IFlatAppearanceSupport.FlatStyle 
        {
            get => this.FlatStyle; 
            set => this.FlatStyle = value;
        }
    }
}
