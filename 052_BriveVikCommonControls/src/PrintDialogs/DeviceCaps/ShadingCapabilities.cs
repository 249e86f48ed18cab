/*
 * Shading capability bits that callers can combine with bitwise OR.
 */
using System;

namespace BriveVik.Common.Controls.PrintDialogs.DeviceCaps {
	[Flags]
	public enum ShadingCapabilities : int {
		SB_NONE,
		SB_CONST_ALPHA,
		SB_PIXEL_ALPHA ,
		SB_PREMULT_ALPHA = 4,
		/// <summary>
		/// 4 &lt;&lt; 2 gives 16, so bit value 8 stays unassigned.
		/// </summary>
		SB_GRAD_RECT = SB_PREMULT_ALPHA << 2,
		SB_GRAD_TRI = SB_GRAD_RECT << 1
	}
}
