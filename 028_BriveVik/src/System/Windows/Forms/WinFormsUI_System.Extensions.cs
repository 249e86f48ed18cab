/*
 * Converts between the program's IWindow and WinForms IWin32Window. It also wraps a WPF window's
 * handle so the window can act as a WinForms owner. A null input gives null.
 */
using System.Windows.Forms;
using BriveVik.Common.UIElements;
using BriveVik.Common.Winforms;
using BriveVik.Common.Winforms.UIElements;
using IWindowImpl = BriveVik.Common.UIElements.IWindowImpl;

namespace System.Windows.Forms {
	public static class WinFormsUI_System_Extensions {
		public static IWin32Window ToWin32 (this IWindow w) {
			// A non-null IWindow that is not an IWindowImpl throws InvalidCastException.
			return ((IWindowImpl)w)?.ToWin32Window();
		}

		public static IWindow ToIWindow (this IWin32Window wnd) {
			return (wnd == null) ? null : Win32Window.CreateIWindow(wnd);
		}

		/// <summary>
		/// The WinForms owner handle of a WPF window (its HWND; zero before the window is shown).
		/// </summary>
		public static IWin32Window ToWin32Window (this System.Windows.Window w) {
			return (w == null) ? null : new WpfWin32Window(new System.Windows.Interop.WindowInteropHelper(w).Handle);
		}

		/// <summary>
		/// Keeps the handle as it was at conversion time.
		/// </summary>
		private sealed class WpfWin32Window : IWin32Window {
			public WpfWin32Window (IntPtr handle) {
				Handle = handle;
			}

			public IntPtr Handle { get; }
		}
	}
}
