using System;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.Controls.Containers;
using BriveVik.WinApi;

namespace BriveVik.Common.Controls.TypeEditors.Services
{
    /// <summary>
    /// Borderless drop-down window around one hosted control. It closes on Escape, or when it loses
    /// activation, unless the hosted control implements IDropDownPreventClose and asks to stay
    /// open.
    /// </summary>
    public class ControlWrappingForm : Form
    {
        IDropDownPreventClose _ddPreventClose;
        Control _hostedControl;
        bool _Loaded = false;
        bool _postedClose = false;
        bool _deferredClose = false;
        bool _activated = false;

        public ControlWrappingForm(Control hostedControl)
        {
            _hostedControl = hostedControl;
            FormBorderStyle = FormBorderStyle.None;
            ShowIcon = false;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            ControlBox = false;
            Margin = new Padding (0);
            Padding = new Padding(0);
            this.ApplyControlAmbientProperties(hostedControl);
            StartPosition = FormStartPosition.Manual;

            // The border colour comes from the hosted control's back colour. The one-pixel padding
            // keeps the docked control inside the panel's edge.
            Color borderColor = hostedControl.BackColor.Extremize(20);
            PanelWithBorder borderPanel = new PanelWithBorder(borderColor);
            borderPanel.Dock = DockStyle.Fill;
            borderPanel.Padding = new Padding(1);

            hostedControl.Dock = DockStyle.Fill;
            borderPanel.Controls.Add(hostedControl);
            this.Controls.Add(borderPanel);
            this.PerformLayout();

            // Without KeyPreview the hosted control sees a key first; the form's handler, hooked to
            // the hosted control and its children, runs after theirs and sees what they handled.
            KeyPreview = false;
            KeyDown += new KeyEventHandler(this.ControlWrappingForm_KeyDown);
            HookKeyDown(hostedControl, true);

            _ddPreventClose = hostedControl as IDropDownPreventClose;
        }

        /// <summary>
        /// Copies only colours and a font that are set and differ from the form's own, so the form
        /// matches the hosted control.
        /// </summary>
        private void ApplyControlAmbientProperties(Control hostedControl)
        {
            if (hostedControl.BackColor != Color.Empty && hostedControl.BackColor != this.BackColor)
            {
                this.BackColor = hostedControl.BackColor;
            }

            if (hostedControl.ForeColor != Color.Empty && hostedControl.ForeColor != this.ForeColor)
            {
                this.ForeColor = hostedControl.ForeColor;
            }

            if (hostedControl.Font != null && !Equals(hostedControl.Font, this.Font))
            {
                this.Font = hostedControl.Font;
            }
        }

        private void ControlWrappingForm_KeyDown(object sender, KeyEventArgs e)
        {
            // A key the hosted control already handled, such as Escape for its own use, must not
            // close the form.
            if (e.Handled)
                return;

            // Wenn die Escape-Taste gedrückt wird (und der Control sie nicht für interne Zwecke braucht),
            // dann die Form schließen:
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                Close();
            }
        }

        private void HookKeyDown(Control control, bool hook)
        {
            if (hook)
                control.KeyDown += ControlWrappingForm_KeyDown;
            else
                control.KeyDown -= ControlWrappingForm_KeyDown;
            foreach (Control child in control.Controls)
                HookKeyDown(child, hook);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The hosted control may be shown again in another form.
            HookKeyDown(_hostedControl, false);
            base.OnFormClosed(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // _Loaded becomes true only after a low-priority deferred action runs, so activation
            // messages while the form is first shown never start a close.
            Deferrer.EnqueueDeferredAction(() =>
            {
                _Loaded = true;
            }, Deferrer.Priority.Low);
        }

        protected override void WndProc(ref Message m)
        {
            const int WM_ACTIVATE = 0x6;
            const int WM_CLOSE = 0x0010;
            const int WM_NCACTIVATE = 0x0086;

            // The default handling runs first; the checks below only observe the message.
            base.WndProc(ref m);

            // While a close is pending, a deactivation (WParam 0) toward a window that maps to a
            // control in this process marks the form as still needed. The deferred close then
            // skips its WM_CLOSE.
            if (_Loaded && !_postedClose && m.Msg == WM_ACTIVATE && _deferredClose)
            {
                // Aber was bedeutet das Deaktivieren ohne von selbst ausgelöst zu sein?
                // Es bedeutet oft genug, daß der Nutzer auf die Scrollbar geklickt hat,
                // um ein Listenformular zu scrollen.
                // Wenn also hier der Handle des aktuell aktiven Formulars bekannt ist und
                // in der Liste der eigenen Formulare liegt, dann meint der Nutzer wohl,
                // daß wir noch benötigt werden.
                if (m.WParam.ToInt32() == 0 && m.LParam != IntPtr.Zero)
                {
                    Control control = Control.FromHandle(m.LParam);
                    if (control != null)
                    {
                        _activated = true;
                    }
                }
            }

            // Only attempt a close of the drop-down if it has
            // been loaded, the close message has not already been
            // sent and the last WndProc was not still attempting
            // to close the drop-down form.       

            if (_Loaded && !_postedClose && !_deferredClose && m.Msg == WM_NCACTIVATE)
            {
                // If the window is deactivated
                if (m.WParam.ToInt32() == 0)
                {
                    // If the sender can close
                    bool prevent = _ddPreventClose?.PreventClose() ?? false;
                    // _deferredClose blocks further WM_NCACTIVATE handling until the deferred
                    // action has run, so only one close check is pending at a time.
                    if (!prevent)
                    {
                        // The form should close now... but if this is merely a result of a mouse click on the
                        // scrollbar we would like to stay...
                        _deferredClose = true;
                        // m is a ref parameter and cannot be used inside the lambda, so the handle
                        // is copied first.
                        IntPtr hwnd = m.HWnd;
                        Deferrer.EnqueueDeferredAction(() =>
                        {
                            // Runs after queued messages, giving a following WM_ACTIVATE the
                            // chance to set _activated. A set flag is consumed and the form stays
                            // open.
                            _deferredClose = false;
                            if (_activated)
                            {
                                _activated = false;
                            }
                            else
                            {
                                // Set before posting, so later deactivations cannot post a second
                                // WM_CLOSE.
                                _postedClose = true;
                                Win32.PostMessage(hwnd, WM_CLOSE, 0, IntPtr.Zero);
                            }
                        }, Deferrer.Priority.Low);
                    }
                }
            }

            // Any WM_CLOSE, whether from Escape or the posted one, stops all further close
            // attempts.
            if (m.Msg == WM_CLOSE)
            {
                // If this message was sent then the form 
                // is no longer displayed.
                _postedClose = true;
            }
        }
        
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // ControlWrappingForm
            //
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Name = "ControlWrappingForm";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
