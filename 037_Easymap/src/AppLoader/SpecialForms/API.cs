/*
 * Declares the user32 and gdi32 calls for drawing a per-pixel-alpha bitmap onto a layered window.
 * The usual sequence is to get the screen DC, create a compatible memory DC, select the bitmap
 * into it and call UpdateLayeredWindow, then select the old object back and release or delete
 * every handle.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Easymap.AppLoader.SpecialForms
{
	/// <summary>
	/// The Win32 calls the transparent splash window uses to show its image with per-pixel alpha
	/// (a layered window updated with UpdateLayeredWindow).
	/// </summary>
	internal static class API
	{
		public const int WS_EX_LAYERED = 0x00080000;
		/// <summary>
		/// Makes UpdateLayeredWindow blend using the BLENDFUNCTION passed in; this only works when
		/// the window has WS_EX_LAYERED in its extended style.
		/// </summary>
		public const int ULW_ALPHA = 0x00000002;
		public const byte AC_SRC_OVER = 0x00;
		public const byte AC_SRC_ALPHA = 0x01;

		/// <summary>
		/// Pack = 1 keeps the struct at the four bytes the native call reads.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct BLENDFUNCTION
		{
			public byte BlendOp;
			public byte BlendFlags;
			public byte SourceConstantAlpha;
			public byte AlphaFormat;
		}

		[DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
		public static extern bool UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, ref Point pptDst, ref Size psize, IntPtr hdcSrc, ref Point pprSrc, int crKey, ref BLENDFUNCTION pblend, int dwFlags);

		[DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
		public static extern IntPtr GetDC(IntPtr hWnd);

		[DllImport("user32.dll", ExactSpelling = true)]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		[DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
		public static extern IntPtr CreateCompatibleDC(IntPtr hDC);

		[DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
		public static extern bool DeleteDC(IntPtr hdc);

		[DllImport("gdi32.dll", ExactSpelling = true)]
		public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

		[DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
		public static extern bool DeleteObject(IntPtr hObject);
	}
}
