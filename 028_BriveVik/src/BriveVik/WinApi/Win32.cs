using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace BriveVik.WinApi
{
	/// <summary>
	/// Declarations of the Win32 API functions, constants and structures the program calls
	/// (user32, gdi32, dwmapi), with a few helpers built on them.
	/// </summary>
	public static partial class Win32
	{
		#region Constants

		public const int WM_SETREDRAW = 0x000B;

		public const uint MF_BYPOSITION = 0x00000400;
		public const uint MF_REMOVE = 0x00001000;

		private const int WM_LBUTTONDOWN = 0x0201;
		private const int WM_LBUTTONUP = 0x0202;
		private const int MK_LBUTTON = 0x0001;

		#endregion

		#region Enums

		/// <summary>
		/// Window messages.
		/// </summary>
		public enum WM
		{
			WM_ACTIVATE = 0x0006,
			WM_SETTEXT = 0x000C,
			WM_NCCALCSIZE = 0x0083,
			WM_NCHITTEST = 0x0084,
			WM_NCPAINT = 0x0085,
			WM_NCACTIVATE = 0x0086,
			WM_NCLBUTTONDOWN = 0x00A1,
		}

		public enum BOOL
		{
			FALSE = 0,
			TRUE = 1,
		}

		/// <summary>
		/// Results of WM_NCHITTEST.
		/// </summary>
		public enum HitTest
		{
			HTCLIENT = 1,
			HTCAPTION = 2,
			HTLEFT = 10,
			HTRIGHT = 11,
			HTTOP = 12,
			HTTOPLEFT = 13,
			HTTOPRIGHT = 14,
			HTBOTTOM = 15,
			HTBOTTOMLEFT = 16,
			HTBOTTOMRIGHT = 17,
		}

		/// <summary>
		/// nCmdShow values of ShowWindow.
		/// </summary>
		public enum WindowShowStyle : int
		{
			Hide = 0,
			Maximize = 3,
			Minimize = 6,
			Restore = 9,
		}

		/// <summary>
		/// Flags of GetDCEx (DCX_*).
		/// </summary>
		[Flags]
		public enum DeviceContextValues : uint
		{
			Window = 0x00000001,
			Cache = 0x00000002,
			LockWindowUpdate = 0x00000400,
		}

		/// <summary>
		/// Sound types of MessageBeep (MB_* icon values).
		/// </summary>
		public enum MessageBeepStyle : uint
		{
			Default = 0x00000000,
			Hand = 0x00000010,
			IconHand = 0x00000010,
			IconError = 0x00000010,
			MB_ICONHAND = 0x00000010,
			MB_ICONERROR = 0x00000010,
			MB_ERROR = 0x00000010,
			Asterisk = 0x00000040,
		}

		public enum DWMWINDOWATTRIBUTE : uint
		{
			DWMWA_USE_IMMERSIVE_DARK_MODE = 20,
		}

		#endregion

		#region Structures

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;

			public static explicit operator System.Drawing.Rectangle(RECT r)
			{
				return System.Drawing.Rectangle.FromLTRB(r.Left, r.Top, r.Right, r.Bottom);
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NCCALCSIZE_PARAMS
		{
			public RECT rect0;
			public RECT rect1;
			public RECT rect2;
			public IntPtr lppos;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct COMBOBOXINFO
		{
			public int cbSize;
			public RECT rcItem;
			public RECT rcButton;
			public int stateButton;
			public IntPtr hwndCombo;
			public IntPtr hwndItem;
			public IntPtr hwndList;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct COPYDATASTRUCT
		{
			public IntPtr dwData;
			public int cbData;
			[MarshalAs(UnmanagedType.LPTStr)]
			public string lpData;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct POINT
		{
			public int X;
			public int Y;
		}

		#endregion

		#region user32

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto, EntryPoint = "PostMessage")]
		private static extern bool NativePostMessage(IntPtr hWnd, int Msg, int wParam, IntPtr lParam);

		/// <summary>
		/// Posts a message to the window's queue. Where user32 is not there (Mono on Linux) Mono's own
		/// queue takes it (its XplatUI.PostMessage).
		/// </summary>
		public static bool PostMessage(IntPtr hWnd, int Msg, int wParam, IntPtr lParam)
		{
			try
			{
				return NativePostMessage(hWnd, Msg, wParam, lParam);
			}
			catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
			{
				Type msg = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg");
				var post = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI")?.GetMethod("PostMessage", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic,
					null, new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null);
				return post != null && (bool)post.Invoke(null, new object[] { hWnd, Enum.ToObject(msg, Msg), (IntPtr)wParam, lParam });
			}
		}

		[DllImport("user32.dll")]
		public static extern IntPtr GetDlgItem(IntPtr hDlg, int nIDDlgItem);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern bool SetWindowText(IntPtr hWnd, string lpString);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int GetWindowTextLength(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool ShowWindow(IntPtr hWnd, WindowShowStyle nCmdShow);

		[DllImport("user32.dll")]
		public static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

		[DllImport("user32.dll")]
		public static extern bool GetComboBoxInfo(IntPtr hWnd, ref COMBOBOXINFO pcbi);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll", EntryPoint = "MessageBeep")]
		private static extern bool NativeMessageBeep(uint uType);

		[DllImport("user32.dll")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern IntPtr GetForegroundWindow();

		[DllImport("user32.dll")]
		public static extern IntPtr GetFocus();

		[DllImport("user32.dll")]
		public static extern bool IsChild(IntPtr hWndParent, IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool IsHungAppWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern short GetAsyncKeyState(int vKey);

		[DllImport("user32.dll")]
		public static extern short GetAsyncKeyState(Keys vKey);

		[DllImport("user32.dll")]
		public static extern IntPtr GetWindowDC(IntPtr hWnd);

		[DllImport("user32.dll", EntryPoint = "GetDCEx")]
		private static extern IntPtr NativeGetDCEx(IntPtr hWnd, IntPtr hrgnClip, DeviceContextValues flags);

		/// <summary>
		/// The window's device context; IntPtr.Zero where the API is not available (Mono paints the
		/// standard frame).
		/// </summary>
		public static IntPtr GetDCEx(IntPtr hWnd, IntPtr hrgnClip, DeviceContextValues flags)
		{
			try
			{
				return NativeGetDCEx(hWnd, hrgnClip, flags);
			}
			catch (DllNotFoundException)
			{
				return IntPtr.Zero;
			}
			catch (EntryPointNotFoundException)
			{
				return IntPtr.Zero;
			}
		}

		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		[DllImport("user32.dll", EntryPoint = "GetSystemMenu")]
		private static extern IntPtr NativeGetSystemMenu(IntPtr hWnd, bool bRevert);

		[DllImport("user32.dll")]
		public static extern int GetMenuItemCount(IntPtr hMenu);

		[DllImport("user32.dll")]
		public static extern bool RemoveMenu(IntPtr hMenu, uint uPosition, uint uFlags);

		[DllImport("user32.dll")]
		public static extern bool DrawMenuBar(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern IntPtr GetWindowDpiAwarenessContext(IntPtr hwnd);

		[DllImport("user32.dll")]
		public static extern IntPtr GetThreadDpiAwarenessContext();

		[DllImport("user32.dll")]
		public static extern bool AreDpiAwarenessContextsEqual(IntPtr dpiContextA, IntPtr dpiContextB);

		[DllImport("user32.dll", EntryPoint = "GetDpiForWindow")]
		private static extern uint NativeGetDpiForWindow(IntPtr hwnd);

		[DllImport("user32.dll")]
		private static extern IntPtr MonitorFromWindow(IntPtr hwnd, uint dwFlags);

		[DllImport("user32.dll")]
		private static extern IntPtr MonitorFromPoint(POINT pt, uint dwFlags);

		[DllImport("user32.dll")]
		private static extern uint InSendMessageEx(IntPtr lpReserved);

		#endregion

		#region gdi32

		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateSolidBrush(uint crColor);

		[DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
		public static extern uint GetGlyphIndices(IntPtr hdc, string lpstr, int c, [Out] ushort[] pgi, uint fl);

		[DllImport("gdi32.dll")]
		public static extern int SetROP2(IntPtr hdc, int fnDrawMode);

		[DllImport("gdi32.dll")]
		public static extern bool Ellipse(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);

		[DllImport("gdi32.dll")]
		public static extern bool Rectangle(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);

		[DllImport("gdi32.dll")]
		public static extern bool MoveToEx(IntPtr hdc, int X, int Y, IntPtr lpPoint);

		[DllImport("gdi32.dll")]
		public static extern bool LineTo(IntPtr hdc, int nXEnd, int nYEnd);

		/// <summary>
		/// lppt holds the points as interleaved x/y pairs; cPoints is the number of points.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern bool Polyline(IntPtr hdc, int[] lppt, int cPoints);

		#endregion

		#region dwmapi, shcore, kernel32

		[DllImport("dwmapi.dll")]
		public static extern int DwmSetWindowAttribute(IntPtr hwnd, DWMWINDOWATTRIBUTE dwAttribute, IntPtr pvAttribute, int cbAttribute);

		[DllImport("shcore.dll")]
		private static extern int GetDpiForMonitor(IntPtr hmonitor, int dpiType, out uint dpiX, out uint dpiY);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr GetModuleHandle(string lpModuleName);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		private static extern int GetModuleFileName(IntPtr hModule, StringBuilder lpFilename, int nSize);

		#endregion

		#region Helpers

		private const uint MONITOR_DEFAULTTONEAREST = 2;
		private const int MDT_EFFECTIVE_DPI = 0;
		private const uint ISMEX_SEND = 0x00000001;
		private const uint ISMEX_REPLIED = 0x00000008;

		/// <summary>
		/// Signed x coordinate from the low word of a message's lParam (GET_X_LPARAM).
		/// </summary>
		public static int GetXParam(IntPtr lParam)
		{
			return (short)(lParam.ToInt64() & 0xFFFF);
		}

		/// <summary>
		/// Signed y coordinate from the high word of a message's lParam (GET_Y_LPARAM).
		/// </summary>
		public static int GetYParam(IntPtr lParam)
		{
			return (short)((lParam.ToInt64() >> 16) & 0xFFFF);
		}

		private static IntPtr MakeLParam(int x, int y)
		{
			return new IntPtr((y << 16) | (x & 0xFFFF));
		}

		/// <summary>
		/// Sends a left button press at the client coordinates x, y to the window.
		/// </summary>
		public static void SendLeftButtonDown(IntPtr hWnd, int x, int y)
		{
			SendMessage(hWnd, WM_LBUTTONDOWN, new IntPtr(MK_LBUTTON), MakeLParam(x, y));
		}

		/// <summary>
		/// Sends a left button release at the client coordinates x, y to the window.
		/// </summary>
		public static void SendLeftButtonUp(IntPtr hWnd, int x, int y)
		{
			SendMessage(hWnd, WM_LBUTTONUP, IntPtr.Zero, MakeLParam(x, y));
		}

		/// <summary>
		/// Plays the sound of the message box icon. Where the API is not available no sound is
		/// played and false is returned.
		/// </summary>
		public static bool MessageBeep(uint uType)
		{
			try
			{
				return NativeMessageBeep(uType);
			}
			catch (DllNotFoundException)
			{
				return false;
			}
			catch (EntryPointNotFoundException)
			{
				return false;
			}
		}

		public static bool MessageBeep(MessageBeepStyle uType)
		{
			return MessageBeep((uint)uType);
		}

		/// <summary>
		/// The window's system menu; IntPtr.Zero where the API is not available (no system menu to
		/// change).
		/// </summary>
		public static IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert)
		{
			try
			{
				return NativeGetSystemMenu(hWnd, bRevert);
			}
			catch (DllNotFoundException)
			{
				return IntPtr.Zero;
			}
			catch (EntryPointNotFoundException)
			{
				return IntPtr.Zero;
			}
		}

		/// <summary>
		/// True while the current thread handles a message sent by another thread that is still
		/// waiting for the reply: a SendMessage back to that thread would block. Where the API is
		/// not available no message can be blocked this way.
		/// </summary>
		public static bool IsSendMessageBlocked()
		{
			try
			{
				uint r = InSendMessageEx(IntPtr.Zero);
				return (r & (ISMEX_SEND | ISMEX_REPLIED)) == ISMEX_SEND;
			}
			catch (DllNotFoundException)
			{
				return false;
			}
			catch (EntryPointNotFoundException)
			{
				return false;
			}
		}

		/// <summary>
		/// DPI of the window. Where GetDpiForWindow is missing (before Windows 10 1607) and
		/// fallbackToMonitor is set, the effective DPI of the window's monitor is taken. Returns
		/// Size.Empty when neither is available.
		/// </summary>
		public static Size GetDpiForWindow(IntPtr hwnd, bool fallbackToMonitor)
		{
			try
			{
				uint dpi = NativeGetDpiForWindow(hwnd);
				if (dpi != 0)
				{
					return new Size((int)dpi, (int)dpi);
				}
				return Size.Empty;
			}
			catch (DllNotFoundException)
			{
				return Size.Empty;
			}
			catch (EntryPointNotFoundException)
			{
				if (!fallbackToMonitor)
				{
					return Size.Empty;
				}
			}

			try
			{
				return GetDpiForMonitorHandle(MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST));
			}
			catch (DllNotFoundException)
			{
				return Size.Empty;
			}
			catch (EntryPointNotFoundException)
			{
				return Size.Empty;
			}
		}

		/// <summary>
		/// Effective DPI of the monitor showing the screen, or Size.Empty when it can't be read.
		/// </summary>
		public static Size GetDpiForScreen(Screen screen)
		{
			if (screen == null)
			{
				return Size.Empty;
			}

			try
			{
				var bounds = screen.Bounds;
				var pt = new POINT { X = bounds.Left + bounds.Width / 2, Y = bounds.Top + bounds.Height / 2 };
				return GetDpiForMonitorHandle(MonitorFromPoint(pt, MONITOR_DEFAULTTONEAREST));
			}
			catch (DllNotFoundException)
			{
				return Size.Empty;
			}
			catch (EntryPointNotFoundException)
			{
				return Size.Empty;
			}
		}

		private static Size GetDpiForMonitorHandle(IntPtr hmonitor)
		{
			if (hmonitor == IntPtr.Zero)
			{
				return Size.Empty;
			}

			uint dpiX, dpiY;
			if (GetDpiForMonitor(hmonitor, MDT_EFFECTIVE_DPI, out dpiX, out dpiY) != 0)
			{
				return Size.Empty;
			}
			return new Size((int)dpiX, (int)dpiY);
		}

		/// <summary>
		/// Full path of a module loaded into the process (e.g. "gdal.dll"), or null when the
		/// module is not loaded.
		/// </summary>
		public static string GetModulePath(string moduleName)
		{
			try
			{
				IntPtr hModule = GetModuleHandle(moduleName);
				if (hModule == IntPtr.Zero)
				{
					return null;
				}

				var sb = new StringBuilder(1024);
				int len = GetModuleFileName(hModule, sb, sb.Capacity);
				if (len <= 0)
				{
					return null;
				}
				return sb.ToString(0, len);
			}
			catch (DllNotFoundException)
			{
				return null;
			}
			catch (EntryPointNotFoundException)
			{
				return null;
			}
		}

		#endregion
	}
}
