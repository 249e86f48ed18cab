/*
 * Exposes a settable default size plus a read-only flag saying whether it is valid.
 */
using BriveVik.Drawing;

using System;

namespace BriveVik.WindowlessComponents {
	public interface IDefaultSize {
		SizeF DefaultSize { get; set; }
		Boolean DefaultSizeValid { get; }

	}
}
