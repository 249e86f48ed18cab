using System;
using System.Runtime.InteropServices;

namespace BriveVik.GDI.Interop
{
	/// <summary>
	/// The native heap of the module (operator new/delete): LOGPEN/LOGBRUSH records handed out by
	/// PenConversion/BrushConversion live here until their Release method frees them.
	/// </summary>
	internal static unsafe class NativeModule
	{
		/// <summary>
		/// Zeroed native memory for one T.
		/// </summary>
		public static T* @new<T>() where T : unmanaged
		{
			T* p = (T*)Marshal.AllocHGlobal(sizeof(T));
			*p = default(T);
			return p;
		}

		public static void delete(void* p)
		{
			if (p != null)
			{
				Marshal.FreeHGlobal((IntPtr)p);
			}
		}
	}
}
