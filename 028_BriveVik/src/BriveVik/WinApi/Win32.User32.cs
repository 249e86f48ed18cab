using System;
using System.Runtime.InteropServices;

namespace BriveVik.WinApi
{
	public static partial class Win32
	{
		/// <summary>
		/// user32 functions called through Win32.User32.
		/// </summary>
		public static class User32
		{
			[Flags]
			public enum MsgWaitWakeMask : uint
			{
				/// <summary>
				/// QS_INPUT | QS_POSTMESSAGE | QS_TIMER | QS_PAINT | QS_HOTKEY | QS_SENDMESSAGE
				/// </summary>
				QS_ALLINPUT = 0x04FF,
			}

			[Flags]
			public enum MsgWaitFlags : uint
			{
				MWMO_INPUTAVAILABLE = 0x0004,
			}

			[Flags]
			public enum RedrawWindowFlags : uint
			{
				UPDATENOW = 0x0100,
			}

			[StructLayout(LayoutKind.Sequential)]
			public struct MSG
			{
				public IntPtr hwnd;
				public uint message;
				public IntPtr wParam;
				public IntPtr lParam;
				public uint time;
				public int pt_x;
				public int pt_y;
			}

			[DllImport("user32.dll", EntryPoint = "MsgWaitForMultipleObjectsEx")]
			private static extern uint NativeMsgWaitForMultipleObjectsEx(uint nCount, IntPtr[] pHandles, uint dwMilliseconds, MsgWaitWakeMask dwWakeMask, MsgWaitFlags dwFlags);

			private const uint WAIT_TIMEOUT = 0x00000102;

			/// <summary>
			/// Waits until one of the handles is signalled or input arrives. Where user32 is not
			/// there (Mono on Linux) it waits on the handles for a short slice only, so a caller's
			/// message loop keeps pumping.
			/// </summary>
			public static uint MsgWaitForMultipleObjectsEx(uint nCount, IntPtr[] pHandles, uint dwMilliseconds, MsgWaitWakeMask dwWakeMask, MsgWaitFlags dwFlags)
			{
				if (s_NativeMsgWait)
				{
					try
					{
						return NativeMsgWaitForMultipleObjectsEx(nCount, pHandles, dwMilliseconds, dwWakeMask, dwFlags);
					}
					catch (DllNotFoundException)
					{
						s_NativeMsgWait = false;
					}
					catch (EntryPointNotFoundException)
					{
						s_NativeMsgWait = false;
					}
				}

				const int slice = 15;
				int timeout = dwMilliseconds < slice ? (int)dwMilliseconds : slice;
				var handles = new System.Threading.WaitHandle[nCount];
				try
				{
					for (int i = 0; i < nCount; i++)
					{
						handles[i] = new System.Threading.ManualResetEvent(false)
						{
							SafeWaitHandle = new Microsoft.Win32.SafeHandles.SafeWaitHandle(pHandles[i], false)
						};
					}
					int r = nCount == 0 ? System.Threading.WaitHandle.WaitTimeout : System.Threading.WaitHandle.WaitAny(handles, timeout);
					return r == System.Threading.WaitHandle.WaitTimeout ? WAIT_TIMEOUT : (uint)r;
				}
				catch (Exception)
				{
					System.Threading.Thread.Sleep(timeout);
					return WAIT_TIMEOUT;
				}
			}

			private static bool s_NativeMsgWait = true;

			[DllImport("user32.dll", CharSet = CharSet.Auto)]
			public static extern bool PeekMessage(out MSG lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg);

			[DllImport("user32.dll", CharSet = CharSet.Auto)]
			public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

			[DllImport("user32.dll")]
			public static extern bool BringWindowToTop(IntPtr hWnd);

			[DllImport("user32.dll", CharSet = CharSet.Auto)]
			public static extern uint SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

			[DllImport("user32.dll")]
			public static extern bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, RedrawWindowFlags flags);

			[DllImport("user32.dll")]
			public static extern IntPtr GetDesktopWindow();

			[DllImport("user32.dll", EntryPoint = "DestroyIcon")]
			private static extern bool NativeDestroyIcon(IntPtr hIcon);

			/// <summary>
			/// Frees an icon handle. Where the API is not available the icon's own Dispose frees
			/// it, and false is returned.
			/// </summary>
			public static bool DestroyIcon(IntPtr hIcon)
			{
				try
				{
					return NativeDestroyIcon(hIcon);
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

			[DllImport("user32.dll")]
			public static extern uint GetSysColor(int nIndex);

			[DllImport("user32.dll")]
			public static extern bool IsWindow(IntPtr hWnd);
		}

		/// <summary>
		/// Indices of GetSysColor (COLOR_*).
		/// </summary>
		public enum GetSysColorIndex
		{
			Scrollbar = 0,
			Desktop = 1,
			ActiveCaption = 2,
			InactiveCaption = 3,
			Menu = 4,
			Window = 5,
			Windowframe = 6,
			Menutext = 7,
			WindowText = 8,
			ActiveCaptionText = 9,
			ActiveBorder = 10,
			InactiveBorder = 11,
			AppWorkspace = 12,
			Highlight = 13,
			HighlightText = 14,
			Btnface = 15,
			Btnshadow = 16,
			Graytext = 17,
			Btntext = 18,
			InactiveCaptionText = 19,
			Btnhighlight = 20,
			DkShadow3D = 21,
			Light3D = 22,
			Infotext = 23,
			Infobk = 24,
			HotLight = 26,
			GradientActiveCaption = 27,
			GradientInactiveCaption = 28,
			Menuhilight = 29,
			Menubar = 30,
		}
	}
}
