/*
 * Paints a button as one half of a spin control. The mouse overrides keep pressed and hover flags,
 * and GetState and GetButtonState turn those flags plus Enabled into a drawing state. OnPaint
 * draws the themed "SPIN" element when visual styles are available and the element is defined.
 * Otherwise it draws a classic push button with an arrow character in the Wingdings 3 font.
 * Changing UpDownButtonType repaints the control.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.ComponentModel;
using System.Drawing;

namespace BriveVik.Common.Controls.Buttons.Internal
{
    class UpDownButtonImpl : Button
    {
        /// <summary>
        /// State IDs handed to the SPIN theme element; GetState returns one of these four.
        /// </summary>
        private const int StateNormal = 1;
        private const int StateHot = 2;
        private const int StatePressed = 3;
        private const int StateDisabled = 4;

        private bool _pressed;
        private bool _hover;
        private UpDownButtonTypes _upDownButtonTypes = UpDownButtonTypes.Up;

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            _pressed = true;
            base.OnMouseDown(mevent);
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            _pressed = false;
            base.OnMouseUp(mevent);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            _hover = true;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Leaving also clears the pressed flag. Dragging off with the button held therefore
            // draws it unpressed, and coming back while still held does not restore the pressed
            // look.
            _hover = false;
            _pressed = false;
            base.OnMouseLeave(e);
        }

        [DefaultValue(UpDownButtonTypes.Up)]
        public UpDownButtonTypes UpDownButtonType
        {
            get => _upDownButtonTypes;
            set
            {
                // An unchanged value returns early, so no repaint is queued.
                if (UpDownButtonType == value) return;
                _upDownButtonTypes = value;
                Invalidate();
            }
        }

        private int GetState()
        {
            // The checks run in priority order: disabled beats pressed, and pressed beats hover. A
            // control that is hovered and pressed at once returns StatePressed.
            if (!Enabled) return StateDisabled;
            if (_pressed) return StatePressed;
            if (_hover) return StateHot;
            return StateNormal;
        }

        private ButtonState GetButtonState()
        {
            // The classic fallback has no hot look, so a hovered button draws as Normal.
            if (!Enabled) return ButtonState.Inactive;
            if (_pressed) return ButtonState.Pushed;
            return ButtonState.Normal;
        }

        /// <summary>
        /// Returns one character for Up and another for any other type value; they are only
        /// meaningful in the Wingdings 3 font used by OnPaint.
        /// </summary>
        private string GetWingdings3Letter()
        {
            if (UpDownButtonType == UpDownButtonTypes.Up) return "~";
            return "\u0080";
        }

        public VisualStyleElement GetVisualStyleElement()
        {
            // The enum's numeric value is used directly as the SPIN part ID, and GetState supplies
            // the state ID.
            int iPartID = (int)UpDownButtonType;
            int iStateID = GetState();
            return VisualStyleElement.CreateElement("SPIN", iPartID, iStateID);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The themed path needs the OS to support visual styles, the user to have them on, and
            // the element to be defined; if any check fails, the classic drawing below runs.
            if (VisualStyleRenderer.IsSupported && VisualStyleInformation.IsEnabledByUser)
            {
                var styleElement = GetVisualStyleElement();
                if (VisualStyleRenderer.IsElementDefined(styleElement))
                {
                    VisualStyleRenderer renderer = new VisualStyleRenderer(styleElement);
                    var rect = ClientRectangle;
                    if (UpDownButtonType == UpDownButtonTypes.Up)
                    {
                        // Only the Up part gets a minimum height of 10 px; a client height of 8
                        // draws into a 10 px tall rectangle.
                        rect.Height = Math.Max(rect.Height, 10);
                    }
                    // Where the themed part has transparent areas, the parent's background is
                    // painted first so they show the parent rather than stale pixels.
                    if (renderer.IsBackgroundPartiallyTransparent())
                    {
                        renderer.DrawParentBackground(e.Graphics, rect, this);
                    }
                    renderer.DrawBackground(e.Graphics, rect, rect);
                    // Returning here skips the classic drawing.
                    return;
                }
            }

            ControlPaint.DrawButton(e.Graphics, ClientRectangle, GetButtonState());
            // The font size is three quarters of the control height, using integer division:
            // Height 20 gives 15, Height 10 gives 7.
            using (var fnt = new Font("Wingdings 3", Height * 3 / 4))
            {
                TextRenderer.DrawText(e.Graphics, GetWingdings3Letter(), fnt, ClientRectangle, ForeColor);
            }
        }
    }
}
