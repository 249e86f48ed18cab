/*
 * A borderless, topmost form that hosts a single ColorPickerCursorControl and makes its unpainted
 * areas see-through through a green transparency key. The form is shown without taking focus. It
 * starts the control's update timer on load and stops it when closing. Cancelled and PixelColor
 * are forwarded from the control, and the control raises ColorPicked through RaiseColorPicked when
 * the user clicks or presses Escape.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Graphics;
using System.Windows.Forms.Design;
using System.Drawing.Drawing2D;
using BriveVik.Common;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
    public class ColorPickerCursor : Form
    {
        private ColorPickerCursorControl _Ctrl = new ColorPickerCursorControl();

        public ColorPickerCursor()
            : base()
        {
            ShowInTaskbar = false;
            ShowIcon = false;
            FormBorderStyle = FormBorderStyle.None;
            // Green pixels become transparent, so the form background and the control's BackColor
            // fill both show what lies beneath.
            TransparencyKey = Color.Green;
            BackColor = TransparencyKey;
            TopMost = true;

            ColorPickerCursorControl.BackColor = this.TransparencyKey;
            // White is the starting border color that the control's brightness check flips to
            // black over light samples.
            ColorPickerCursorControl.ForeColor = Color.White;
            // At 50 ms, the preview follows the mouse about twenty times a second.
            ColorPickerCursorControl.UpdateTimer.Interval = 50;
            // The back-reference lets the control move this form onto the cursor and raise
            // ColorPicked.
            ColorPickerCursorControl.Form = this;
            ColorPickerCursorControl.BorderStyle = BorderStyle.None;

            ColorPickerCursorControl.Location = Point.Empty;
            Controls.Add(ColorPickerCursorControl);
            // Matches the control's DPI-scaled default size, so the control fills the form
            // exactly.
            Size = ColorPickerCursorControl.Size;
            Text = "Color-Picker";
        }

        /// <summary>
        /// Returning true keeps the focus in the window that opened the picker.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get
            {
                return true;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Starts the timer only if it is not already running.
            if (!ColorPickerCursorControl.UpdateTimer.Enabled)
            {
                ColorPickerCursorControl.UpdateTimer.Start();
            }

            return;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Stops the sampling ticks before the form closes.
            if (ColorPickerCursorControl.UpdateTimer.Enabled)
            {
                ColorPickerCursorControl.UpdateTimer.Stop();
            }

            base.OnClosing(e);

            return;
        }

        private ColorPickerCursorControl ColorPickerCursorControl
        {
            get
            {
                return _Ctrl;
            }
        }

        public bool Cancelled
        {
            get
            {
                // Falls back to false and Color.Empty when no control exists.
                return _Ctrl?.Cancelled ?? false;
            }
        }

        public Color PixelColor
        {
            get
            {
                return _Ctrl?.PixelColor ?? Color.Empty;
            }
        }

        public event EventHandler ColorPicked;

        /// <summary>
        /// Does nothing when no handler is attached; otherwise it raises the event synchronously
        /// with this form as sender.
        /// </summary>
        internal void RaiseColorPicked()
        {
            if (ColorPicked == null) return;
            ColorPicked(this, EventArgs.Empty);
        }
    }

}
