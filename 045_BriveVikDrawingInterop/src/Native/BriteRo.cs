// Stand-in for the native half of BriveVik.Drawing.Interop: the BriteRo drawing engine (GDI, GDI+
// and Direct2D back ends behind one native IGraphics). That engine is native product code that is
// not in the source; only the types the managed wrapper passes around are declared here, as
// opaque records.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BriteRo
{
	/// <summary>
	/// The native graphics interface; managed code only holds pointers to it.
	/// </summary>
	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	public struct IGraphics
	{
		private long _vtable;

		/// <summary>
		/// The back ends of the native engine.
		/// </summary>
		public enum Technologies
		{
			None = 0,
			GdiPlus = 1,
			Direct2D_Software = 2,
			WriteThrough = 3,
		}
	}

	/// <summary>
	/// LOGPEN with a float width, as the native engine hands it out; opaque to managed code.
	/// </summary>
	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	public struct tagLOGPEN_F
	{
		private long _storage;
	}
}
