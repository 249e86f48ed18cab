using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BriveVik.GDI.Util
{
	/// <summary>
	/// Reads string resources of Windows system modules (such as comctl32), so buttons show the
	/// texts of the installed Windows language.
	/// </summary>
	public static class SystemStrings
	{
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern IntPtr LoadLibraryExW(string lpLibFileName, IntPtr hFile, uint dwFlags);

		[DllImport("kernel32.dll")]
		private static extern int FreeLibrary(IntPtr hLibModule);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		private static extern int LoadStringW(IntPtr hInstance, uint uID, StringBuilder lpBuffer, int cchBufferMax);

		private const uint LOAD_LIBRARY_AS_DATAFILE = 0x00000002;

		/// <summary>
		/// The string with the id from the module's string table, or null when the module or the
		/// string is not there (always null outside Windows).
		/// </summary>
		public static string LoadString(string module, uint id)
		{
			if (Environment.OSVersion.Platform != PlatformID.Win32NT)
			{
				return null;
			}
			IntPtr hModule = LoadLibraryExW(module, IntPtr.Zero, LOAD_LIBRARY_AS_DATAFILE);
			if (hModule == IntPtr.Zero)
			{
				return null;
			}
			try
			{
				var sb = new StringBuilder(256);
				int len = LoadStringW(hModule, id, sb, sb.Capacity);
				return len > 0 ? sb.ToString(0, len) : null;
			}
			finally
			{
				FreeLibrary(hModule);
			}
		}
	}
}
