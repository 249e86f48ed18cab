using System;
using System.Runtime.InteropServices;

namespace BriveVik.WinApi
{
	/// <summary>
	/// Shell folder identifiers and SHGetFileInfo flags.
	/// </summary>
	public static class ShFolder
	{
		/// <summary>
		/// Special folder ids (CSIDL_*).
		/// </summary>
		public enum CSIDL : int
		{
			FAVORITES = 0x0006,
			MYDOCUMENTS = 0x000C,
			NETWORK = 0x0012,
		}

		/// <summary>
		/// Flags of SHGetFileInfo (SHGFI_*).
		/// </summary>
		[Flags]
		public enum SHGFI : uint
		{
			PIDL = 0x00000008,
			ICON = 0x00000100,
		}

		/// <summary>
		/// The target of a shell link (.lnk); any other path is returned as it is.
		/// </summary>
		public static string ResolveShortcut(string path)
		{
			return BriveVik.GDI.Interop.FileShortcut.Resolve(path);
		}
	}

	/// <summary>
	/// File information filled in by SHGetFileInfo.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct SHFILEINFO
	{
		public IntPtr hIcon;
		public int iIcon;
		public uint dwAttributes;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
		public string szDisplayName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
		public string szTypeName;
	}
}
