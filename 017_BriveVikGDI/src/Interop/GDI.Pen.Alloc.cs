using System;
using System.Drawing;

namespace BriveVik.GDI.Interop {
	public partial class PenConversion {
		/// <summary>
		/// A new LOGPEN on the native heap, filled from the pen; free it with ReleaseLogpen.
		/// </summary>
		public unsafe static tagLOGPEN* ToLogpen(Pen p) {
			if (p == null) throw new ArgumentNullException("p");
			tagLOGPEN* plp = NativeModule.@new<tagLOGPEN>();
			ToLogpen(p, plp);
			return plp;
		}
	}
}
