// Stand-in for the native functions of the open-file control (BriveVik.Printing.UI.CtrlOpenFile)
// that the C++/CLI module exported through Module1: IsWindow of user32 and the closing of the
// native open-file panel.
using System;
using System.Runtime.InteropServices;
using System.Security;

internal unsafe partial class Module1
{
	[DllImport("user32.dll", EntryPoint = "IsWindow"), SuppressUnmanagedCodeSecurity]
	private static extern int NativeIsWindow(IntPtr hWnd);

	[DllImport("user32.dll", EntryPoint = "PostMessageW"), SuppressUnmanagedCodeSecurity]
	private static extern int NativePostMessageW(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

	private const uint WM_CLOSE = 0x0010;

	/// <summary>
	/// IsWindow of user32: nonzero when hWnd is an existing window. Outside Windows (Mono's
	/// managed Windows Forms) there are no native windows, so the answer is 0.
	/// </summary>
	internal static int IsWindow(int hWnd)
	{
		if (hWnd == 0 || Environment.OSVersion.Platform != PlatformID.Win32NT)
		{
			return 0;
		}
		return NativeIsWindow(new IntPtr(hWnd));
	}

	/// <summary>
	/// Closes the open-file panel: its dialog window, if it still exists, is asked to close.
	/// </summary>
	internal static void agj(COpenFilePanel* panel)
	{
		if (panel == null)
		{
			return;
		}
		if (IsWindow(panel->m_hWnd) != 0)
		{
			NativePostMessageW(new IntPtr(panel->m_hWnd), WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
		}
	}
}
