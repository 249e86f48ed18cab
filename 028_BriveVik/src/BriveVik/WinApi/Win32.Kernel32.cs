using System;
using System.Runtime.InteropServices;

namespace BriveVik.WinApi
{
	public static partial class Win32
	{
		/// <summary>
		/// kernel32 functions called through Win32.Kernel32.
		/// </summary>
		public static class Kernel32
		{
			/// <summary>
			/// Executable types reported by GetBinaryType (SCS_*).
			/// </summary>
			public enum BinaryType : uint
			{
				SCS_64BIT_BINARY = 6,
				Scs64Bit = 6,
			}

			[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
			public static extern bool GetBinaryType(string lpApplicationName, out BinaryType lpBinaryType);

			[DllImport("kernel32.dll")]
			public static extern int GlobalSize(IntPtr hMem);
		}
	}
}
