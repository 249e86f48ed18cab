/*
 * Wraps a WinForms IWin32Window in the IWindow and IWindowImpl abstractions. ToNative and the
 * explicit ToWin32Window both return the same wrapped object.
 */
using System.Windows.Forms;

namespace BriveVik.Common.Winforms.UIElements
{
    public class Win32Window : BriveVik.Common.UIElements.IWindow, BriveVik.Common.UIElements.IWindowImpl
    {
        IWin32Window _Window;
        private Win32Window(IWin32Window w)
        {
            _Window = w;
        }

        System.Windows.Forms.IWin32Window BriveVik.Common.UIElements.IWindowImpl.ToWin32Window()
        {
            return _Window;
        }

        public object ToNative()
        {
            return _Window;
        }

        /// <summary>
        /// The constructor is private, so wrappers come only from here. A null window gives null
        /// instead of a wrapper around nothing.
        /// </summary>
        internal static BriveVik.Common.UIElements.IWindow CreateIWindow(System.Windows.Forms.IWin32Window wnd)
        {
            if (wnd==null)
                return null;
            return new Win32Window(wnd);
        }
    }
}
