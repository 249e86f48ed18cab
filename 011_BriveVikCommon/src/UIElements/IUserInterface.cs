/*
 * Abstracts user-facing services: message boxes, error dialogs driven by options objects, a
 * version string and a beep. IWindowImpl converts a window into a WinForms owner.
 */
using BriveVik.Common.Logging;

namespace BriveVik.Common.UIElements {
    public interface IUserInterface {
        DlgResult ShowMessageBox(IWindow owner, string text, string caption, MBButtons buttons);

        void DisplayError(ErrorDialogOptions options);

        ErrorDialogOptions CreateErrorDialogOptions();

        string VersionString
        {
            get;
        }

        void MessageBeep(MBIcon beepType);
    }

    public interface IWindowImpl {
        System.Windows.Forms.IWin32Window ToWin32Window();
    }
}
