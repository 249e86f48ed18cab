/*
 * Builds a WinForms error dialog from ErrorDialogOptions. The constructor asks TraceHelper for a
 * short message and a details text, encrypts the details if asked, and lays out the icon, message,
 * buttons and a hidden details box. OnLoad sends one error report when the options ask for it.
 * OnShown and OnFormClosed keep a static count of open dialogs that IsShowing reads. Closing with
 * Abort while TerminateOnCancel is set ends the process through NofifyTerminateAndFailFast, which
 * traces and flushes before Environment.FailFast.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace BriveVik.Common.Logging
{
    /// <summary>
    /// The program's error dialog: icon, title and error text, optional details. With ShowOkOnly
    /// it closes with OK; otherwise the user continues (OK) or ends the program (Abort). On Abort
    /// the callers rethrow the exception unless TerminateOnCancel is set, in which case the
    /// dialog ends the process itself.
    /// </summary>
    public class ErrorDialog : Form
    {
        /// <summary>
        /// Shared by every instance and changed only through Interlocked, so dialogs on different
        /// threads can update it; any value above zero makes IsShowing true.
        /// </summary>
        private static int s_showing;

        private readonly ErrorDialogOptions m_options;
        private readonly string m_errText;
        private readonly string m_errInfo;
        private readonly TextBox m_details;
        /// <summary>
        /// Stops a second OnLoad on the same instance from sending the report again.
        /// </summary>
        private bool m_reportSent;

        /// <summary>
        /// Details are encrypted by default in new options (see CreateErrorDialogOptions).
        /// </summary>
        public static bool EncryptDetails { get; set; }

        /// <summary>
        /// Ending the program from the dialog stops the process at once instead of rethrowing the
        /// exception to the caller.
        /// </summary>
        public static bool TerminateOnCancel { get; set; }

        /// <summary>
        /// True while an error dialog is open.
        /// </summary>
        public static bool IsShowing
        {
            get { return s_showing > 0; }
        }

        public ErrorDialog(ErrorDialogOptions options)
        {
            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }
            m_options = options;

            string errText;
            string errInfo;
            // Both texts come from the options' title and exceptions; the first goes to the
            // message box, the second to the details box.
            TraceHelper.GetExceptionInfo(options.Title, options.Exception, options.Exceptions, out errText, out errInfo, true);
            // The title replaces the derived text only when it is non-empty; with an empty title
            // the derived text stays even when ShowTitleOnly is set.
            if (options.ShowTitleOnly && !string.IsNullOrEmpty(options.Title))
            {
                errText = options.Title;
            }
            m_errText = errText;
            // Encrypted once here, so the details box, the clipboard copy and the report all get
            // the same text, while the visible message stays plain.
            m_errInfo = options.EncryptDetails ? TraceHelper.EncryptErrorMessage(errInfo) : errInfo;

            Text = string.IsNullOrEmpty(options.Title) ? Application.ProductName : options.Title;
            FormBorderStyle = FormBorderStyle.Sizable;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            // 170 is the collapsed height. ToggleDetails switches to 372 when the details box (top
            // 160, height 200) shows, which leaves a 12 px margin below it.
            ClientSize = new Size(480, 170);
            MinimumSize = new Size(360, 180);

            var icon = new PictureBox
            {
                Image = GetIcon(options.Icon).ToBitmap(),
                SizeMode = PictureBoxSizeMode.CenterImage,
                Location = new Point(12, 12),
                Size = new Size(40, 40),
            };

            var message = new TextBox
            {
                Text = errText,
                ReadOnly = true,
                Multiline = true,
                BorderStyle = BorderStyle.None,
                BackColor = SystemColors.Control,
                ScrollBars = ScrollBars.Vertical,
                Location = new Point(64, 12),
                Size = new Size(404, 100),
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                TabStop = false,
            };

            m_details = new TextBox
            {
                Text = m_errInfo,
                ReadOnly = true,
                Multiline = true,
                WordWrap = false,
                ScrollBars = ScrollBars.Both,
                Font = new Font(FontFamily.GenericMonospace, 8.25f),
                Location = new Point(12, 160),
                Size = new Size(456, 200),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                Visible = false,
            };

            // With RightToLeft flow the first control added sits at the right edge, so the order
            // of the Add calls sets the button order from the right.
            var buttons = new FlowLayoutPanel
            {
                FlowDirection = FlowDirection.RightToLeft,
                Location = new Point(12, 120),
                Size = new Size(456, 32),
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
            };

            // OK-only mode: Enter and Escape both close with OK.
            if (options.ShowOkOnly)
            {
                var btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
                buttons.Controls.Add(btnOk);
                AcceptButton = btnOk;
                CancelButton = btnOk;
            }
            else
            {
                var btnTerminate = new Button { Text = "Programm beenden", DialogResult = DialogResult.Abort, AutoSize = true };
                var btnContinue = new Button { Text = "Fortfahren", DialogResult = DialogResult.OK, AutoSize = true };
                buttons.Controls.Add(btnTerminate);
                buttons.Controls.Add(btnContinue);
                // Enter and Escape both map to "Fortfahren", so only a click on "Programm beenden"
                // closes with Abort.
                AcceptButton = btnContinue;
                CancelButton = btnContinue;
            }

            // The Copy and Details buttons appear only when details are requested and the
            // (possibly encrypted) details text is non-empty.
            if (options.ShowDetails && !string.IsNullOrEmpty(m_errInfo))
            {
                var btnCopy = new Button { Text = "Kopieren", AutoSize = true };
                btnCopy.Click += (s, e) => CopyDetails();
                var btnDetails = new Button { Text = "Details >>", AutoSize = true };
                btnDetails.Click += (s, e) => ToggleDetails(btnDetails);
                buttons.Controls.Add(btnCopy);
                buttons.Controls.Add(btnDetails);
            }

            Controls.Add(icon);
            Controls.Add(message);
            Controls.Add(buttons);
            Controls.Add(m_details);
        }

        /// <summary>
        /// Any value other than Warning or Info gets the error icon.
        /// </summary>
        private static Icon GetIcon(ErrorDialogIcon icon)
        {
            switch (icon)
            {
                case ErrorDialogIcon.Warning:
                    return SystemIcons.Warning;
                case ErrorDialogIcon.Info:
                    return SystemIcons.Information;
                default:
                    return SystemIcons.Error;
            }
        }

        private void ToggleDetails(Button btnDetails)
        {
            bool show = !m_details.Visible;
            m_details.Visible = show;
            btnDetails.Text = show ? "Details <<" : "Details >>";
            ClientSize = new Size(ClientSize.Width, show ? 372 : 170);
        }

        private void CopyDetails()
        {
            try
            {
                // Clipboard access can throw; the failure is only traced and the dialog stays
                // open.
                Clipboard.SetText(m_errText + Environment.NewLine + m_errInfo);
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, false);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The report goes out as the form loads, before the user sees it, with this form
            // passed along as the first argument.
            if (m_options.SendErrorReport && !m_reportSent)
            {
                m_reportSent = true;
                TraceHelper.SendErrorReport(this, m_options.Exception, GlobalConfig.Application?.VersionString, m_errText, m_errInfo);
            }
        }

        protected override void OnShown(EventArgs e)
        {
            // Counted when shown rather than when built, so a dialog that is constructed but never
            // shown does not raise IsShowing.
            Interlocked.Increment(ref s_showing);
            base.OnShown(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Decremented before base.OnFormClosed raises FormClosed, so its handlers already see
            // the count without this dialog.
            Interlocked.Decrement(ref s_showing);
            base.OnFormClosed(e);
            // Without TerminateOnCancel, an Abort result just closes the dialog, and the caller
            // decides what happens next.
            if (DialogResult == DialogResult.Abort && TerminateOnCancel)
            {
                NofifyTerminateAndFailFast(this, EventArgs.Empty, m_options.Exception);
            }
        }

        /// <summary>
        /// Ends the process at once after the error has been traced and the trace flushed; used
        /// when the program can't go on safely.
        /// </summary>
        public static void NofifyTerminateAndFailFast(object sender, EventArgs e, Exception ex)
        {
            // Tracing is wrapped so that a failure while logging cannot keep the process from
            // reaching FailFast.
            try
            {
                if (ex != null)
                {
                    TraceHelper.TraceError(ex, false);
                }
                Trace.TraceError("Program terminated after a fatal error ({0}).", sender);
                Trace.Flush();
            }
            catch
            {
            }
            // FailFast ends the process without running finally blocks or finalizers; without an
            // exception, a fixed message is used.
            Environment.FailFast(ex != null ? ex.Message : "Fatal error", ex);
        }
    }
}
