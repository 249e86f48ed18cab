using System;
using System.Runtime.InteropServices;

namespace BriveVik.WinApi
{
	public static partial class Win32
	{
		/// <summary>
		/// gdi32 functions called through Win32.Gdi32.
		/// </summary>
		public static class Gdi32
		{
			/// <summary>
			/// Modes of CombineRgn.
			/// </summary>
			public enum CombineRgnStyles : int
			{
				RGN_COPY = 5,
			}

			[DllImport("gdi32.dll", CharSet = CharSet.Auto)]
			public static extern IntPtr CreateEnhMetaFile(IntPtr hdcRef, string lpFilename, IntPtr lpRect, string lpDescription);

			[DllImport("gdi32.dll")]
			public static extern IntPtr CloseEnhMetaFile(IntPtr hdc);

			[DllImport("gdi32.dll")]
			public static extern IntPtr CopyEnhMetaFile(IntPtr hemfSrc, IntPtr lpszFile);

			[DllImport("gdi32.dll")]
			public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

			[DllImport("gdi32.dll")]
			public static extern uint GetObjectType(IntPtr h);

			[DllImport("gdi32.dll")]
			public static extern IntPtr CreateRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);

			[DllImport("gdi32.dll")]
			public static extern int CombineRgn(IntPtr hrgnDest, IntPtr hrgnSrc1, IntPtr hrgnSrc2, CombineRgnStyles fnCombineMode);
		}
	}
}
