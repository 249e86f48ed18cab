/*
 * Puts the user-interface contract on WinForms: message boxes, beeps, the version string and error
 * reporting. DisplayError first traces the error, stops there when the process is not interactive,
 * picks a parent window, shows an ErrorDialog, and rethrows the exception when the dialog ends
 * with Abort.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.WinApi;

namespace BriveVik.Common.Winforms.UIElements
{
    public class WinFormsUI : BriveVik.Common.UIElements.IUserInterface
    {
        public BriveVik.Common.UIElements.DlgResult ShowMessageBox(BriveVik.Common.UIElements.IWindow owner, string text, string caption, BriveVik.Common.UIElements.MBButtons buttons)
        {
            // The enums are cast directly, so the numeric values of DlgResult and MBButtons must
            // match the WinForms enums.
            return (BriveVik.Common.UIElements.DlgResult)System.Windows.Forms.MessageBox.Show(owner.ToWin32(), text, caption, (MessageBoxButtons)buttons);
        } // ShowMessageBox

        public void DisplayError(ErrorDialogOptions options)
        {
            if (options.Exception != null)
                TraceHelper.TraceError(options.Exception, false);
            else if (!string.IsNullOrEmpty(options.Title))
                System.Diagnostics.Trace.TraceError(options.Title);

            // Tracing runs before this check, so a non-interactive process still logs the error
            // without showing a dialog.
            if (!Environment.UserInteractive) return;

            try
            {
                // A parent without a window handle is replaced by the desktop's current window;
                // any exception here is swallowed.
                if (options.ParentWindow == null || options.ParentWindow.ToWin32() == null || options.ParentWindow.ToWin32().Handle == System.IntPtr.Zero)
                    options.ParentWindow = null;
                if (options.ParentWindow == null)
                    options.ParentWindow = BriveVik.Drawing.Winforms.Desktop.CurrentWindow.ToIWindow();
            } // try
            catch { }

            ErrorDialog ed = new ErrorDialog(options);
            // Abort rethrows the exception only when ErrorDialog.TerminateOnCancel is false.
            if (ed.ShowDialog(options.ParentWindow.ToWin32()) == System.Windows.Forms.DialogResult.Abort)
                // User has been notified that this is a fatal error. Throw it.
                if (options.Exception != null && !ErrorDialog.TerminateOnCancel)
                {
                    throw options.Exception;
                }
        } // DisplayError

        public ErrorDialogOptions CreateErrorDialogOptions()
        {
            return new ErrorDialogOptions()
            {
                EncryptDetails = ErrorDialog.EncryptDetails
            }; 
        } // CreateErrorDialogOptions

        public string VersionString
        {
            get { return Application.VersionString; }
        }

        public void MessageBeep(BriveVik.Common.UIElements.MBIcon beepType)
        {
            // MBIcon values are passed through unchanged as the Win32 beep type.
            Win32.MessageBeep((uint)beepType);
        } // MessageBeep
    } // WinFormsUI
} // BriveVik.Common.Winforms.UIElements
