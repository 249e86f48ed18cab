/*
 * Wraps a WinForms IWin32Window as an IWindow. The constructor is private, so instances come only
 * from CreateIWindow.
 */
using System.Windows.Forms;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.UIElements {
    public class Win32WindowBisCommonBereinigtWird : IWindow, IWindowImpl {
        private System.Windows.Forms.IWin32Window _Window;

        private Win32WindowBisCommonBereinigtWird(System.Windows.Forms.IWin32Window w) {
            _Window = w;
        }
        System.Windows.Forms.IWin32Window IWindowImpl.ToWin32Window() {
            return _Window;
        }

        public object ToNative() {
            return _Window;
        }

        internal static IWindow CreateIWindow(System.Windows.Forms.IWin32Window wnd) {
            // A null window gives a null IWindow rather than a wrapper around nothing.
            if (wnd == null) return null;
            return new Win32WindowBisCommonBereinigtWird(wnd);
        }
    }

}
