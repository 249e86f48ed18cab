/*
 * Draws a small button in one of two looks, set by EditStyle: a combo-box drop-down arrow for
 * DropDown, otherwise a push button captioned "...". The mouse overrides keep pressed and hover
 * flags and invalidate, so OnPaint redraws with the matching state. When visual styles are not
 * supported, painting falls back to the classic ControlPaint routines.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.DataGridView.Internal
{
    internal class GenericCellDropDownButton : Button
    {
        /// <summary>
        /// True between mouse down and mouse up; OnPaint reads it to draw the pressed look.
        /// </summary>
        bool _Clicked = false;
        /// <summary>
        /// True while the pointer is over the button; it gives the hot look only when the button is
        /// not also pressed.
        /// </summary>
        bool _MouseOver = false;
        private System.Drawing.Design.UITypeEditorEditStyle _EditStyle = System.Drawing.Design.UITypeEditorEditStyle.Modal;

        public GenericCellDropDownButton()
        {
            this.FlatStyle = FlatStyle.Flat;
        }

        public System.Drawing.Design.UITypeEditorEditStyle EditStyle
        {
            get { return _EditStyle; }
            set
            {
                _EditStyle = value;

                // DropDown clears Text so the base paint draws no caption under the arrow; every
                // other style shows "...".
                switch (_EditStyle)
                {
                    case System.Drawing.Design.UITypeEditorEditStyle.DropDown:
                        Text = String.Empty;
                        break;
                    default:
                        Text = "...";
                        break;
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            base.OnMouseDown(mevent);
            _Clicked = true;
            Invalidate();
        }
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            // The pressed flag is cleared before the base handler runs, while on mouse down it is
            // set after the base handler.
            _Clicked = false;
            base.OnMouseUp(mevent);
            Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            _MouseOver = true;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _MouseOver = false;
            base.OnMouseLeave(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            // The base button is painted first, then the custom drawing covers the whole
            // ClientRectangle.
            base.OnPaint(pevent);

            if (EditStyle == System.Drawing.Design.UITypeEditorEditStyle.DropDown)
            {
                var state = ComboBoxState.Normal;
                var state2 = ButtonState.Flat;
                // Pressed takes priority over hover. state2 feeds only the classic fallback, which
                // has no hot state, so hover leaves it Flat.
                if (_Clicked)
                {
                    state = ComboBoxState.Pressed;
                    state2 = ButtonState.Flat | ButtonState.Pushed;
                }
                else if (_MouseOver)
                {
                    state = ComboBoxState.Hot;
                }

                if (VisualStyleRenderer.IsSupported)
                {
                    ComboBoxRenderer.DrawDropDownButton(pevent.Graphics, ClientRectangle, state);
                }
                else
                {
                    ControlPaint.DrawComboButton(pevent.Graphics, ClientRectangle, state2);
                }
            }
            else
            {
                var state = PushButtonState.Normal;
                var state2 = ButtonState.Flat;
                if (_Clicked)
                {
                    state = PushButtonState.Pressed;
                    state2 = ButtonState.Flat | ButtonState.Pushed;
                }
                else if (_MouseOver)
                {
                    state = PushButtonState.Hot;
                }

                if (VisualStyleRenderer.IsSupported)
                {
                    // The caption drawn here is always the literal "...", not the current Text.
                    ButtonRenderer.DrawButton(pevent.Graphics, ClientRectangle, "...", Font, false, state);
                }
                else
                {
                    ControlPaint.DrawButton(pevent.Graphics, ClientRectangle, state2);
                    // The StringFormat is disposed after drawing; it centres the text horizontally
                    // only, so the caption sits at the top of the rectangle.
                    using (var t = new System.Drawing.StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip))
                    {
                        t.Alignment = StringAlignment.Center;
                        t.Trimming = StringTrimming.Character;
                        pevent.Graphics.DrawString("...", Font, SystemBrushes.ControlText, ClientRectangle, t);
                    }
                }
            }
        }
    }
}
