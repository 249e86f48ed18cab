using System;
using System.Runtime.InteropServices;
using System.Security;

// The gdi32/user32 imports of the GDI interop module (BriveVik.GDI): Graphics2DC, DC2Graphics and
// PrintableRichTextBox call them through Module1, as the C++/CLI module did.
internal unsafe partial class Module1
{
	[DllImport("gdi32.dll", EntryPoint = "SelectClipRgn"), SuppressUnmanagedCodeSecurity]
	internal static extern int SelectClipRgn(HDC__* hdc, void* hrgn);

	[DllImport("gdi32.dll", EntryPoint = "SelectObject"), SuppressUnmanagedCodeSecurity]
	internal static extern void* SelectObject(HDC__* hdc, void* h);

	[DllImport("gdi32.dll", EntryPoint = "GetStockObject"), SuppressUnmanagedCodeSecurity]
	internal static extern void* GetStockObject(int i);

	[DllImport("gdi32.dll", EntryPoint = "SaveDC"), SuppressUnmanagedCodeSecurity]
	internal static extern int SaveDC(HDC__* hdc);

	[DllImport("gdi32.dll", EntryPoint = "RestoreDC"), SuppressUnmanagedCodeSecurity]
	internal static extern int RestoreDC(HDC__* hdc, int nSavedDC);

	[DllImport("gdi32.dll", EntryPoint = "BitBlt"), SuppressUnmanagedCodeSecurity]
	internal static extern int BitBlt(HDC__* hdc, int x, int y, int cx, int cy, HDC__* hdcSrc, int x1, int y1, uint rop);

	[DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC"), SuppressUnmanagedCodeSecurity]
	internal static extern HDC__* CreateCompatibleDC(HDC__* hdc);

	[DllImport("gdi32.dll", EntryPoint = "DeleteDC"), SuppressUnmanagedCodeSecurity]
	internal static extern int DeleteDC(HDC__* hdc);

	[DllImport("gdi32.dll", EntryPoint = "DeleteObject"), SuppressUnmanagedCodeSecurity]
	internal static extern int DeleteObject(void* ho);

	[DllImport("user32.dll", EntryPoint = "SendMessageW"), SuppressUnmanagedCodeSecurity]
	private static extern long NativeSendMessageW(HWND__* hWnd, uint msg, ulong wParam, long lParam);

	/// <summary>
	/// SendMessageW of user32. Outside Windows (Mono's managed Windows Forms) there is no user32
	/// and no native edit control to receive the message, so nothing is sent and 0 is returned.
	/// </summary>
	internal static long SendMessageW(HWND__* hWnd, uint msg, ulong wParam, long lParam)
	{
		if (Environment.OSVersion.Platform != PlatformID.Win32NT)
		{
			return 0;
		}
		return NativeSendMessageW(hWnd, msg, wParam, lParam);
	}
}
