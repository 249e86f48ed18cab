/*
 * Opaque 16-byte value type for native graphics state, handled through pointers obtained from the
 * SafeHandle.
 */
using BriteRo;

using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;

namespace BriveVik.Drawing.Interop
{
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	[NativeCppClass]
	unsafe struct CMarshalGraphicsState
	{
		private long _value;
	}


}
