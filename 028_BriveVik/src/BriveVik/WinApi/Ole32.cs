using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace BriveVik.WinApi
{
	/// <summary>
	/// ole32 structured storage (compound files).
	/// </summary>
	public static class Ole32
	{
		/// <summary>
		/// Storage access modes (STGM_*).
		/// </summary>
		[Flags]
		public enum STGM : uint
		{
			DIRECT = 0x00000000,
			READ = 0x00000000,
			SHARE_EXCLUSIVE = 0x00000010,
			SHARE_DENY_WRITE = 0x00000020,
		}

		/// <summary>
		/// Storage file formats (STGFMT_*).
		/// </summary>
		public enum STGFMT : uint
		{
			STORAGE = 0,
		}

		/// <summary>
		/// The COM IStorage interface. Declared up to OpenStorage, the last slot called; the
		/// order follows the interface's vtable.
		/// </summary>
		[ComImport]
		[Guid("0000000B-0000-0000-C000-000000000046")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface UCOMIStorage
		{
			void CreateStream([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, STGM grfMode, uint reserved1, uint reserved2, out IStream ppstm);

			void OpenStream([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IntPtr reserved1, STGM grfMode, uint reserved2, out IStream ppstm);

			void CreateStorage([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, STGM grfMode, uint reserved1, uint reserved2, out UCOMIStorage ppstg);

			void OpenStorage([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, UCOMIStorage pstgPriority, STGM grfMode, IntPtr snbExclude, uint reserved, out UCOMIStorage ppstg);
		}

		[DllImport("ole32.dll")]
		public static extern int StgOpenStorageEx([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, STGM grfMode, STGFMT stgfmt, uint grfAttrs, IntPtr pStgOptions, IntPtr reserved2, ref Guid riid, out UCOMIStorage ppObjectOpen);
	}
}
