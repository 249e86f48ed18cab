// Stand-in for the native half of BriveVik.Drawing.Interop (the module-local functions of the
// C++/CLI wrapper around the BriteRo engine). The engine is native product code that is not in
// the source, so no native back end is available here: every technology reports itself as not
// available and an attempt to create a native graphics fails with PlatformNotSupportedException.
using System;
using System.Runtime.InteropServices;
using BriveVik.Drawing;
using BriveVik.Drawing.Interop;

namespace _local
{
	internal static unsafe class MarshalGraphicsNative
	{
		/// <summary>
		/// Whether the native engine offers the back end; without the engine none is offered.
		/// </summary>
		public static bool IsTechnologyAvailable(BriteRo.IGraphics.Technologies technology)
		{
			return false;
		}

		/// <summary>
		/// Creates the native graphics for g in the state block; the engine is not there.
		/// </summary>
		public static void InitKeepOwnership(CMarshalGraphicsState* pState, IGraphics g, DrawingTechnologies preferredTex, bool usePrintClippingManager)
		{
			throw new PlatformNotSupportedException("Die native Zeichenbibliothek (BriteRo) ist nicht verfügbar.");
		}

		/// <summary>
		/// The native graphics of the state block; none is ever created here.
		/// </summary>
		public static BriteRo.IGraphics* GetNativeGraphics(CMarshalGraphicsState* pState)
		{
			return null;
		}

		/// <summary>
		/// Releases the native graphics held by the state block; the block itself is freed by
		/// Utilities.Dispose. No native graphics is ever created here, so there is nothing to
		/// release.
		/// </summary>
		public static void Destroy(CMarshalGraphicsState* pState)
		{
		}
	}

	/// <summary>
	/// Frees native blocks handed out by the wrapper (allocated on the process heap).
	/// </summary>
	internal static unsafe class Utilities
	{
		public static void Dispose(void* p)
		{
			if (p != null)
			{
				Marshal.FreeHGlobal((IntPtr)p);
			}
		}
	}
}
