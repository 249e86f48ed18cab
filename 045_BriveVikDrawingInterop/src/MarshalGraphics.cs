/*
 * Owns a native graphics state through a SafeHandle and exposes the native graphics pointer built
 * from it. Every access goes through GetGraphicsState, which throws ObjectDisposedException once
 * the handle is zero. Init passes the managed IGraphics and the preferred technology to the native
 * state, GetNativeGraphics reads the native pointer back, and Dispose releases the handle, which
 * destroys the native state.
 */
using BriteRo;
using _local;

using System;
using System.Drawing.Text;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using BriveVik.Drawing.Interop.Internal;

#pragma warning disable 649

namespace BriveVik.Drawing.Interop
{
	/// <summary>
	/// 
	/// </summary>
	/// <seealso cref="SafeHandle" />
	class MarshalGraphicsStateHandleRef : SafeHandle
	{
		/// <summary>
		/// Starts with a zero handle, so IsInvalid is true until a pointer is stored. The handle is
		/// owned, so ReleaseHandle runs when it is released.
		/// </summary>
		public MarshalGraphicsStateHandleRef() : base(IntPtr.Zero, true)
		{
		}

		public override bool IsInvalid
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool ret = (handle == IntPtr.Zero);
				GC.KeepAlive(this);
				return ret;
			}
		}

		public unsafe CMarshalGraphicsState* ToCShapeFileNativeStatePointer()
		{
			if (this.IsInvalid)
			{
				throw new ObjectDisposedException("Native State");
			}
			void* ret = handle.ToPointer();
			GC.KeepAlive(this);
			return (CMarshalGraphicsState*)ret;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		protected override unsafe bool ReleaseHandle()
		{
			// The native state is destroyed first and its memory disposed after. The handle is
			// then zeroed and true is returned, even when the handle was already invalid.
			if (!this.IsInvalid)
			{
				CMarshalGraphicsState* tmp = this.ToCShapeFileNativeStatePointer();
				if (tmp != null)
				{
					MarshalGraphicsNative.Destroy(tmp);
					Utilities.Dispose(tmp);
				}
			}

			handle = IntPtr.Zero;
			return true;
		}
	}

	/// <summary>
	/// 
	/// </summary>
	/// <seealso cref="System.IDisposable" />
	public class MarshalGraphics : IDisposable
	{
		private readonly MarshalGraphicsStateHandleRef _pGraphicsState;

		unsafe CMarshalGraphicsState* GetGraphicsState()
		{
			if (_pGraphicsState.IsInvalid)
			{
				throw new ObjectDisposedException("Handle");
			}
			var ret = _pGraphicsState.ToCShapeFileNativeStatePointer();
			GC.KeepAlive(this);
			return ret;
		}


		protected unsafe void Init(IGraphics g, DrawingTechnologies preferredTex, [MarshalAs(UnmanagedType.U1)] bool usePrintClippingManager)
		{
			MarshalGraphicsNative.InitKeepOwnership(GetGraphicsState(), g, preferredTex, usePrintClippingManager);
			GC.KeepAlive(this);
		}

		void Cleanup()
		{
			_pGraphicsState.Dispose();
			GC.KeepAlive(this);
		}

		public unsafe BriteRo.IGraphics* GetNativeGraphics()
		{
			var ret = MarshalGraphicsNative.GetNativeGraphics(GetGraphicsState());
			GC.KeepAlive(this);
			return ret;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool IsTechnologyAvailable(WindowsDrawingTechnologies tech)
		{
			return (WinGraphicsInterop.IsTechnologyAvailable(tech));
		}



		/// <summary>
		/// The finally disposes the handle even if Cleanup throws, and the attribute lets
		/// corrupted-state exceptions reach it. A second SafeHandle.Dispose has no further effect.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			if (A_0)
			{
				try
				{
					Cleanup();
				}
				finally
				{
					_pGraphicsState.Dispose();
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}

	}
}
